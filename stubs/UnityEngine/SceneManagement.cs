// Stand-in for UnityEngine.SceneManagement: the game only names the namespace; the scene is
// built by Host and unloaded with EngineLoop.UnloadScene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
