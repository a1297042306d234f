using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fades the screen to black, loads a scene and fades back, over a full-screen overlay.
/// </summary>
public class TransitionManager : MonoBehaviour
{
    public int m_action; // Build index of the scene to load: 0 Cutscene, 1 GameOver, 2 Arena

    Image m_fade;

    void Awake()
    {
        // Children of this object, so they are kept across scene loads with it.
        GameObject canvasObject = new GameObject("TransitionCanvas");
        canvasObject.transform.SetParent(transform);
        Canvas canvas = canvasObject.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = 100;

        GameObject fadeObject = new GameObject("Fade");
        fadeObject.transform.SetParent(canvasObject.transform);
        m_fade = fadeObject.AddComponent<Image>();
        m_fade.rectTransform.anchorMin = Vector2.zero;
        m_fade.rectTransform.anchorMax = Vector2.one;
        m_fade.rectTransform.sizeDelta = Vector2.zero;
        Color clear = Color.black;
        clear.a = 0.0f;
        m_fade.color = clear;
    }

    /// <summary>
    /// Fades the overlay's alpha to "to" in time seconds, loads scene m_action, then fades to
    /// "back" in time seconds.
    /// </summary>
    public void FadePingPong(float to, float back, float time)
    {
        StartCoroutine(PingPong(to, back, time));
    }

    IEnumerator PingPong(float to, float back, float time)
    {
        yield return StartCoroutine(Fade(to, time));
        SceneManager.LoadScene(m_action);
        yield return StartCoroutine(Fade(back, time));
    }

    IEnumerator Fade(float to, float time)
    {
        Color color = m_fade.color;
        float from = color.a;
        for (float elapsed = 0.0f; elapsed < time; elapsed += Time.deltaTime)
        {
            color.a = Mathf.Lerp(from, to, elapsed / time);
            m_fade.color = color;
            yield return null;
        }
        color.a = to;
        m_fade.color = color;
    }
}
