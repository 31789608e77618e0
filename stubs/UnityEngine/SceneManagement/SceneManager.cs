// Stand-in for UnityEngine.SceneManagement.SceneManager
namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.s_ActiveScene; }

        /// <summary>Progress reaches 0.9 on the next frame; the scene then loads at the end of a frame once activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Engine.LoadSceneAsync(sceneBuildIndex); }
    }
}
