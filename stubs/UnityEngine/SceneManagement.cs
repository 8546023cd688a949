// Stand-in for the engine's UnityEngine.SceneManagement: the build's scene list comes from the host
// (Engine.SetScenes); loading destroys what isn't DontDestroyOnLoad and calls the host's builder.
namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        internal int m_Index;
        internal string m_Name;
        public string name => m_Name;
        public int buildIndex => m_Index;
        /// <summary>
        /// Only the active scene is loaded here; Unity counts additive scenes too.
        /// </summary>
        public bool isLoaded => m_Index >= 0 && SceneManager.s_Active.m_Index == m_Index;
    }

    public static partial class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < Engine.s_SceneNames.Length ? "Assets/Scenes/" + Engine.s_SceneNames[buildIndex] + ".unity" : "";
    }

    public static partial class SceneManager
    {
        internal static Scene s_Active = new Scene { m_Index = -1, m_Name = "" };

        public static int sceneCountInBuildSettings => Engine.s_SceneNames.Length;
        public static Scene GetActiveScene() => s_Active;
        /// <summary>
        /// Valid even when not loaded, unlike Unity's invalid Scene.
        /// </summary>
        public static Scene GetSceneByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < Engine.s_SceneNames.Length
                ? new Scene { m_Index = buildIndex, m_Name = Engine.s_SceneNames[buildIndex] }
                : new Scene { m_Index = -1 };

        public static void LoadScene(string sceneName) => Engine.LoadScene(Engine.SceneIndex(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadSceneAsync(sceneBuildIndex);
    }
}
