// BepInEx stand-in: BepInEx.Bootstrap.Chainloader, adding each [BepInPlugin] class to a GameObject that outlives scenes.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static void Start(params Assembly[] assemblies)
        {
            var manager = new GameObject("BepInEx_Manager");
            UnityEngine.Object.DontDestroyOnLoad(manager);
            // Loads only from the assemblies passed in, unlike BepInEx, which scans its plugins
            // folder.
            foreach (var type in assemblies.SelectMany(assembly => assembly.GetTypes()).Where(type => type.IsSubclassOf(typeof(BaseUnityPlugin))))
            {
                var metadata = type.GetCustomAttribute<BepInPlugin>();
                Console.WriteLine("[Info   :   BepInEx] Loading [" + metadata.Name + " " + metadata.Version + "]");
                manager.AddComponent(type);
            }
        }
    }
}
