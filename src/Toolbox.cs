using UnityEngine;

/// <summary>
/// Holds what the scenes share: the language, the music, the scene transition and the camera.
/// </summary>
public class Toolbox : Singleton<Toolbox>
{
    public Languages currentLanguage = Languages.English;
    public AudioManager sound;
    public TransitionManager transition;
    public CameraController mainCamera; // Set by the camera in its Start

    void Awake()
    {
        // The AudioManager takes the first AudioSource as its main source.
        gameObject.AddComponent<AudioSource>();
        sound = gameObject.AddComponent<AudioManager>();
        sound.Init(gameObject.AddComponent<AudioSource>());
        transition = gameObject.AddComponent<TransitionManager>();
    }

    public GameObject GetBulletFromCharge(ElementType charge)
    {
        return Resources.Load<GameObject>("Bullets/" + charge);
    }

    /// <summary>
    /// Turns the object about z so that its x axis points along direction.
    /// </summary>
    public static void SetAngle(ref GameObject target, Vector3 direction)
    {
        target.transform.eulerAngles = new Vector3(0.0f, 0.0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// Water beats Fire, Fire beats Nature and Nature beats Water.
    /// </summary>
    public static ChargeInteraction ChargesInteract(ElementType attack, ElementType target)
    {
        if (attack == target)
        {
            return ChargeInteraction.Neutral;
        }
        // In the order Fire, Water, Nature, each element beats the one before it.
        if (((int)attack - (int)target + 3) % 3 == 1)
        {
            return ChargeInteraction.Strong;
        }
        return ChargeInteraction.Weak;
    }
}
