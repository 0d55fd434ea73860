// Unity stand-in: UnityEngine.Events.UnityAction.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
