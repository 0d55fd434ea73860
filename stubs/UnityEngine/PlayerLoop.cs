// Unity stand-in: runs one frame, Update on every active behaviour; after Application.Quit it destroys every object.
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public static bool RunFrame()
        {
            foreach (var behaviour in SceneManager.Roots.ToList().SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(false)))
            {
                if (behaviour != null && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send("Update");
                }
            }
            Input.Pressed.Clear();
            if (!Application.QuitRequested)
            {
                return true;
            }
            SceneManager.Roots.ToList().ForEach(Object.Destroy);
            Application.QuitRequested = false;
            return false;
        }
    }
}
