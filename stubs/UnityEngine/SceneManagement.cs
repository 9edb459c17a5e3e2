// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registers.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        /// <summary>The load happens at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName)
        {
            Host.RequestLoad(sceneName);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Host.RequestLoad(sceneName);
        }
    }
}
