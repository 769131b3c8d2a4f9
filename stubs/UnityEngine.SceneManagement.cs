// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): the scene is built by the
// example through Host.BuildScene at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.PendingScene = sceneBuildIndex;
    }
}
