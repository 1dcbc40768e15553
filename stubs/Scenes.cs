// Stand-in for Unity's SceneManager and ML-Agents' Agent: scenes are built by the builders that the host registers.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Action<Scene, LoadSceneMode> sceneLoaded;

        // The scene is loaded at the end of the current frame
        public static void LoadScene(string sceneName)
        {
            EngineHost.pendingScene = sceneName;
        }
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }
}

namespace Unity.MLAgents.Actuators
{
    public struct ActionBuffers
    {
    }
}

namespace Unity.MLAgents
{
    public class Agent : UnityEngine.MonoBehaviour
    {
        public virtual void OnActionReceived(Actuators.ActionBuffers actions)
        {
        }
    }
}
