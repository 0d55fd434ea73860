// Unity stand-in: UnityEngine.Transform, the hierarchy.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/'))
            {
                found = found?.Children.Find(child => child.name == part);
            }
            return found;
        }

        /// <summary>
        /// In this stub worldPositionStays is ignored, since no positions are kept; Unity uses it
        /// to keep the world position while reparenting.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Unlink();
            parent = newParent;
            if (newParent == null)
            {
                SceneManager.Roots.Add(gameObject);
            }
            else
            {
                newParent.Children.Add(this);
            }
        }

        internal override void OnDestroyed()
        {
            Unlink();
        }

        private void Unlink()
        {
            if (parent == null)
            {
                SceneManager.Roots.Remove(gameObject);
            }
            else
            {
                parent.Children.Remove(this);
            }
        }
    }
}
