// Unity stand-in: UnityEngine.Application. Quit ends the host after the current frame.
using System;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool QuitRequested { get; set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Opening " + url);
        }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}
