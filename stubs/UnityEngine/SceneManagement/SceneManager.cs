// Stand-in for the engine's SceneManager (UnityEngine.SceneManagement): scenes are builders registered with EngineLoop; a load happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        internal string m_Name;
        public string name => m_Name;
    }

    public static partial class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { m_Name = EngineLoop.s_ActiveScene };
        public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
        // Build indices follow the order of EngineLoop.RegisterScene calls.
        public static void LoadScene(int sceneBuildIndex)
        {
            var order = EngineLoop.s_SceneOrder;
            if (sceneBuildIndex >= 0 && sceneBuildIndex < order.Count) EngineLoop.RequestScene(order[sceneBuildIndex]);
            else Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
        }
    }
}
