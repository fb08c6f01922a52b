// Stand-in for Unity's SceneManager: a scene is a builder the host registers (Host.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string Active;
        public static Scene GetActiveScene() => new Scene { name = Active };
        public static void LoadScene(string sceneName) => Host.Load(sceneName, null);
        /// <summary>
        /// mode is ignored and only Single exists, whereas Unity can also load scenes additively.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Host.Load(sceneName, op);
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}
