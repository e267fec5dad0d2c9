// Stand-in for the Unity engine: scene loading. Scene files are not written: the host builds a
// scene's objects in code when sceneLoaded tells it that scene loaded.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene activeScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName)
        {
            // Loads at once here, destroying old objects and raising sceneLoaded before returning;
            // Unity completes the load in the next frame.
            foreach (GameObject gameObject in EngineLoop.objects.Where(o => !Root(o).keptOnLoad).ToList()) Object.Destroy(gameObject);
            activeScene = new Scene { name = sceneName };
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation { sceneName = sceneName };
            EngineLoop.loads.Add(operation);
            return operation;
        }

        static GameObject Root(GameObject gameObject)
        {
            Transform transform = gameObject.transform;
            while (transform.parent != null) transform = transform.parent;
            return transform.gameObject;
        }

        internal static void Reset()
        {
            activeScene = new Scene();
            sceneLoaded = null;
        }
    }
}
