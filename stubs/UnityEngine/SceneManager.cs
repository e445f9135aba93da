// Stand-in for Unity's SceneManager: LoadScene destroys the old roots (not DontDestroyOnLoad) and runs the host's builder.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.LoadedScenes.Add(sceneName);
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.transform.parentT is null && !go.keepOnLoad) Object.Destroy(go);
            }
            if (Host.Scenes.TryGetValue(sceneName, out System.Action builder)) builder();
        }
    }
}
