// Stand-in for UnityEngine.SceneManagement and Resources. A load happens at the start of the next
// frame: the current scene's objects are destroyed and scene i is built by the host's builder.
// Resources holds the prefabs the host registered by name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction { }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.resources.TryGetValue(path, out Object o) ? o : null;
        }
    }
}
