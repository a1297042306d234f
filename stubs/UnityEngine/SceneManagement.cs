// Stand-in of the Unity engine: scene loading. The host answers sceneLoaded by building the scene.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene s_active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        /// <summary>
        /// Destroys every object that is not kept with DontDestroyOnLoad, then loads the scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (GameObject gameObject in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList())
            {
                Engine.DestroyNow(gameObject);
            }
            s_active = new Scene { buildIndex = sceneBuildIndex, name = Engine.sceneNames.ElementAtOrDefault(sceneBuildIndex) };
            sceneLoaded?.Invoke(s_active, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            sceneLoaded = null;
            s_active = new Scene();
        }
    }
}
