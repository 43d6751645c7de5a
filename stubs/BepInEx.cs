// Stand-in for the BepInEx plug-in loader: the plug-in attributes and base class, and a log to the console.
using System;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public readonly string Name;

        /// <summary>
        /// The guid and version are dropped here, unlike BepInEx, which uses the guid to identify
        /// plug-ins.
        /// </summary>
        public BepInPlugin(string guid, string name, string version) => Name = name;
    }

    public class BepInDependency : Attribute
    {
        public BepInDependency(string guid)
        {
        }
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin() => Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);

        protected ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName) => this.sourceName = sourceName;

        public void LogInfo(object data) => Console.WriteLine("[Info: " + sourceName + "] " + data);

        public void LogWarning(object data) => Console.WriteLine("[Warning: " + sourceName + "] " + data);
    }
}
