// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes registered by the host through Engine.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Carried out at the end of the current frame, or at once outside a frame.
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
