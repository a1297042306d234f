using UnityEngine;

/// <summary>
/// Keeps the camera at the players' midpoint and zooms out as they separate.
/// </summary>
public class CameraController : MonoBehaviour
{
    public GameObject swordPlayer;
    public GameObject shieldPlayer;
    public float cameraSpeed = 5.0f;
    public float zoomSpeed = 25.0f;
    public Vector2 playersMinMaxDistance;
    public Vector2 cameraMinMaxZoomDistance;

    Camera thisCamera;
    Vector3 swordToShieldVec;
    float distance;

    public float GetDistance()
    {
        return distance;
    }

    public Vector3 GetSwordToShieldVec()
    {
        return swordToShieldVec;
    }

    /// <summary>
    /// Characters read this in their own Update, so it can reflect the previous frame's positions.
    /// </summary>
    public bool AtMaxDistance()
    {
        //If at max distance players cant move further away
        return distance >= playersMinMaxDistance.y;
    }
    // Start is called before the first frame update
    void Start()
    {
        thisCamera = GetComponent<Camera>();
        Singleton<Toolbox>.instance.mainCamera = this;

        //Start music if not playing
        if (Singleton<Toolbox>.instance.sound.musicSource.clip == null || Singleton<Toolbox>.instance.sound.musicSource.clip.name != "InGameSong")
        {
            Singleton<Toolbox>.instance.sound.TransitionTo("Audio/InGameSong", 0.25f, 0.75f, true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //Implementation of camera that moves in between the two players at centre position
        swordToShieldVec = shieldPlayer.transform.position - swordPlayer.transform.position;

        // z is kept so the camera stays at its depth in front of the scene.
        transform.position = new Vector3(swordPlayer.transform.position.x + swordToShieldVec.x * 0.5f, swordPlayer.transform.position.y + swordToShieldVec.y * 0.5f, transform.position.z); //Y

        distance = swordToShieldVec.magnitude;
        float zoomPercentage = ExtensionMethods.Map(distance, playersMinMaxDistance.x, playersMinMaxDistance.y, 0,1);

        // Clamping holds the zoom at its limits when the distance falls outside
        // playersMinMaxDistance. With cameraMinMaxZoomDistance (5, 10), a percentage of 0.5 gives
        // an orthographic size of 7.5.
        zoomPercentage = Mathf.Clamp(zoomPercentage, 0.0f, 1.0f);

        thisCamera.orthographicSize = Mathf.Lerp(cameraMinMaxZoomDistance.x, cameraMinMaxZoomDistance.y, zoomPercentage); //Zoom




    }

}
