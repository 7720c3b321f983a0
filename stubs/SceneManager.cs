// Stand-in for the Unity engine's SceneManager (not Unity's code): a scene load is only recorded; the host builds the scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Not Unity's: the last requested scene (name or build index as text), for the host; Engine.Reset clears it.
        public static string requestedScene;

        public static void LoadScene(string sceneName)
        {
            requestedScene = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            requestedScene = sceneBuildIndex.ToString();
        }
    }
}
