// BepInEx stand-in: BepInEx.BaseUnityPlugin, with its config file at BepInEx/config/<GUID>.cfg under the working folder.
using System;
using System.IO;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var metadata = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Info = new PluginInfo(metadata);
            Logger = new ManualLogSource(metadata.Name);
            Config = new ConfigFile(Path.GetFullPath(Path.Combine("BepInEx", "config", metadata.GUID + ".cfg")));
        }

        public PluginInfo Info { get; }
        public ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }
    }
}
