// Stand-in for Unity's scene management (UnityEngine.SceneManagement). Scenes are made in code by
// the host's builder (Engine.SceneBuilder), by build index.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.activeScene };
        }

        /// <summary>
        /// The load goes on over the next frames; see AsyncOperation.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation operation = new AsyncOperation(sceneBuildIndex);
            Engine.loads.Add(operation);
            return operation;
        }
    }
}
