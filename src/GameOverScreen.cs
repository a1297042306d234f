using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverScreen : MonoBehaviour
{
    float time = 0.0f;
    bool transitionStarted = false;
    // Start is called before the first frame update
    void Start()
    {
        Singleton<Toolbox>.instance.sound.TransitionTo("Audio/GameOverSong",0.1f,1.0f,true);

    }

    // Update is called once per frame
    void Update()
    {
        // Dividing by 14.999 makes time reach 1 after about 15 seconds.
        time += Time.deltaTime / 14.999f;

        // 0.13333 is about 2 seconds, so key presses made as the screen opens are ignored.
        if (time > 0.13333f)
        {
            if (Input.anyKeyDown)
            {
                Transit();
            }

        }
        if (time >= 1.0f)
        {
            Transit();
        }
    }

    void Transit()
    {
        // transitionStarted makes the fade start only once, even though both conditions keep
        // holding on later frames.
        if (!transitionStarted)
        {
            Singleton<Toolbox>.instance.transition.m_action = 0;

            Singleton<Toolbox>.instance.transition.FadePingPong(1.0f, 0.0f, 0.35f);

            transitionStarted = true;
        }



    }
}
