// Unity stand-in: UnityEngine.SceneManagement.SceneManager. One scene at a time; loading it destroys the last one's objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        private static string _activeScene;

        public static Scene GetActiveScene()
        {
            return new Scene(_activeScene);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(name == _activeScene ? name : null);
        }

        public static void LoadScene(string sceneName)
        {
            // Takes effect at once; Unity's LoadScene finishes on the next frame.
            Roots.Where(root => !root.Persistent).ToList().ForEach(Object.Destroy);
            _activeScene = sceneName;
        }
    }
}
