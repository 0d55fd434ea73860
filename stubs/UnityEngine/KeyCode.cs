// Unity stand-in: UnityEngine.KeyCode.
namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9
    }
}
