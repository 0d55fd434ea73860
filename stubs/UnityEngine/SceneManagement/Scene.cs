// Unity stand-in: UnityEngine.SceneManagement.Scene.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public bool isLoaded
        {
            get { return name != null; }
        }

        public bool IsValid()
        {
            return name != null;
        }

        /// <summary>
        /// Unlike Unity, this gives every non-persistent root, not just this scene's.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            return SceneManager.Roots.Where(root => !root.Persistent).ToArray();
        }
    }
}
