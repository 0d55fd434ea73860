// BepInEx stand-in: BepInEx.Logging.ManualLogSource, printing to the console as BepInEx's console does.
using System;

namespace BepInEx.Logging
{
    public sealed class ManualLogSource
    {
        private readonly string _sourceName;

        public ManualLogSource(string sourceName)
        {
            _sourceName = sourceName;
        }

        public void LogInfo(object data)
        {
            Console.WriteLine("[Info   :" + _sourceName + "] " + data);
        }

        public void LogWarning(object data)
        {
            Console.WriteLine("[Warning:" + _sourceName + "] " + data);
        }
    }
}
