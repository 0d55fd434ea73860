// Unity stand-in: UnityEngine.Object, written from the plugin's calls. A destroyed object compares equal to null.
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool Destroyed;

        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return original.Clone(parent);
        }

        public static void Destroy(Object obj)
        {
            // Destroys at once, like DestroyImmediate; Unity's Destroy waits until the end of the
            // frame.
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                obj.Destroyed = true;
                obj.OnDestroyed();
            }
        }

        /// <summary>
        /// A component throws here, while Unity accepts one and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).Persistent = true;
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return SceneManager.Roots.ToList().SelectMany(root => root.GetComponentsInChildren<T>(includeInactive)).FirstOrDefault();
        }

        internal virtual void OnDestroyed()
        {
        }

        public static bool operator ==(Object a, Object b)
        {
            var aMissing = ReferenceEquals(a, null) || a.Destroyed;
            var bMissing = ReferenceEquals(b, null) || b.Destroyed;
            return aMissing || bMissing ? aMissing && bMissing : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object otherObject && this == otherObject;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
