// Stand-in for the BepInEx mod loader: the plug-in attribute, the plug-in base class with its
// config file and logger, and the one HarmonyX member that Lib.Harmony lacks.
using System;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
  [AttributeUsage(AttributeTargets.Class)]
  public class BepInPlugin : Attribute
  {
    public string GUID { get; }
    public string Name { get; }
    public Version Version { get; }

    public BepInPlugin(string GUID, string Name, string Version)
    {
      this.GUID = GUID;
      this.Name = Name;
      this.Version = new Version(Version);
    }
  }

  public abstract class BaseUnityPlugin : MonoBehaviour
  {
    protected ConfigFile Config { get; }
    protected ManualLogSource Logger { get; }

    protected BaseUnityPlugin()
    {
      BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
      Config = new ConfigFile(System.IO.Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
      Logger = new ManualLogSource(info.Name);
    }
  }
}

namespace BepInEx.Logging
{
  public class ManualLogSource
  {
    readonly string m_source;
    public ManualLogSource(string source) => m_source = source;
    public void LogInfo(object data) => Console.WriteLine($"[Info   :{m_source}] {data}");
  }
}

namespace HarmonyLib
{
  public static class HarmonyXExtensions
  {
    extension(Harmony)
    {
      // HarmonyX's member: a new Harmony instance that applies every patch of the type.
      public static Harmony CreateAndPatchAll(Type type, string harmonyInstanceId = null)
      {
        Harmony harmony = new Harmony(harmonyInstanceId ?? $"harmony-auto-{Guid.NewGuid()}");
        harmony.CreateClassProcessor(type).Patch();
        return harmony;
      }
    }
  }
}
