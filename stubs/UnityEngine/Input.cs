// Unity stand-in: UnityEngine.Input. Press holds a key down for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return Pressed.Contains(key);
        }

        public static void Press(KeyCode key)
        {
            Pressed.Add(key);
        }
    }
}
