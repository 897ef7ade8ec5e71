// Stand-in for the Unity engine (plain): scenes are names only. Loading one destroys the objects
// that DontDestroyOnLoad does not keep, makes it the active scene and raises sceneLoaded; the
// async form completes over the next frames.
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private static int nextHandle = 1;

        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            handle = nextHandle++;
        }

        public string name { get; }

        public int buildIndex { get; }

        public int handle { get; }

        public bool isLoaded => handle != 0;

        public bool IsValid() => handle != 0;

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;

        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;

        public override bool Equals(object other) => other is Scene s && s.handle == handle;

        public override int GetHashCode() => handle;
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        internal static Scene activeScene = new Scene("Index", 0);

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The mode is ignored and the switch happens at once; Unity loads the scene on the
            // next frame, and an additive load keeps the other scenes.
            Switch(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation operation = new AsyncOperation();
            operation.onDone = () => Switch(sceneName);
            Engine.AddOperation(operation);
            return operation;
        }

        private static void Switch(string sceneName)
        {
            Engine.UnloadScene();
            // buildIndex counts loads instead of following the build settings order as in Unity.
            activeScene = new Scene(sceneName, activeScene.buildIndex + 1);
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }

        internal static void Reset(string sceneName)
        {
            activeScene = new Scene(sceneName, 0);
            sceneLoaded = null;
        }
    }
}
