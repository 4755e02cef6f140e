// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes registered by the host through Engine.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string m_Name;

        internal Scene(string name)
        {
            m_Name = name;
        }

        public string name { get { return m_Name ?? ""; } }
        public bool isLoaded { get { return !string.IsNullOrEmpty(m_Name) && m_Name == Engine.ActiveSceneName; } }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        // Carried out at the end of the current frame, or at once outside a frame.
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.ActiveSceneName);
        }
    }
}
