// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (plain; only the members this project calls).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // this destroys the scene's objects (not the DontDestroyOnLoad ones) and has the host build scene index.
        public static void LoadScene(int sceneBuildIndex)
        {
            StubEngine.LoadScene(sceneBuildIndex);
        }
    }
}
