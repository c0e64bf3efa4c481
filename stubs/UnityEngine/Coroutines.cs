// Stand-in for the Unity engine's yield instructions, coroutine handle and scene loading
// (SceneManager: the scene switches at the end of the next Engine.Frame; LoadSceneAsync's progress
// rises 0.15 a frame and holds at 0.9 while allowSceneActivation is false).
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.asyncScene = sceneName;
            return Engine.asyncOp = new AsyncOperation();
        }
    }
}
