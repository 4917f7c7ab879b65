// Stand-in for the Unity engine: SceneManager, loading the scenes the host registered with Engine.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        /// <summary>
        /// Loads a registered scene (name matched without regard to case) at the end of the frame, or
        /// at once when called outside a frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
