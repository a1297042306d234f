using UnityEngine;

/// <summary>
/// Gives one shared T, made on its own GameObject on first use and kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T m_instance;

    public static T instance
    {
        get
        {
            // Also made anew when the last one was destroyed.
            if (m_instance == null)
            {
                GameObject singleton = new GameObject(typeof(T).Name);
                m_instance = singleton.AddComponent<T>();
                DontDestroyOnLoad(singleton);
            }
            return m_instance;
        }
    }
}
