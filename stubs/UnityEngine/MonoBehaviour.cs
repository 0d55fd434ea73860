// Unity stand-in: UnityEngine.MonoBehaviour; Awake, Update and OnDestroy are called by name, as Unity does.
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        internal override void OnDestroyed()
        {
            Send("OnDestroy");
            base.OnDestroyed();
        }
    }
}
