// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): scenes are built by the host
// through Engine.scenes and loaded at the end of the next frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.Load(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}
