using System;
using System.IO;
using allezo;
using HarmonyLib;
using UnityEngine;
using Xunit;

// Harmony patches, the plug-in's singleton, the game's instances and the current folder are global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
  // Each test runs in its own folder, with the plug-in created as the loader does and driven as a
  // player would: keys, clicks, typing and sliders, one frame at a time.
  public abstract class PluginTest : IDisposable
  {
    protected const string ConfigPath = "BepInEx/config/com.allezo.relegend_plugin.relegend_utils.cfg";
    readonly string m_previous_folder = Directory.GetCurrentDirectory();
    readonly string m_folder = Directory.CreateTempSubdirectory("relegend_utils_tests").FullName;
    protected relegend_utils Plugin;

    protected PluginTest() => Directory.SetCurrentDirectory(m_folder);

    // Starts the plug-in, from the given config file if any, and loads a game.
    protected void Start(string config = null)
    {
      if (config != null)
      {
        Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
        File.WriteAllText(ConfigPath, config);
      }
      new Harmony("tests").UnpatchAll();
      Plugin = new GameObject("relegend_utils").AddComponent<relegend_utils>();
      GameManager.LoadGame();
    }

    protected void Frame()
    {
      GUILayout.Screen.Clear();
      Plugin.gameObject.SendMessage("Update");
      Plugin.gameObject.SendMessage("OnGUI");
    }

    protected void Press(KeyCode key = KeyCode.F1)
    {
      Input.Press(key);
      Frame();
    }

    protected void Click(string label, int nth = 1)
    {
      GUILayout.Click(label, nth);
      Frame();
    }

    protected void Type(int nth, string text)
    {
      GUILayout.Type(nth, text);
      Frame();
    }

    protected void Slide(int nth, float value)
    {
      GUILayout.Slide(nth, value);
      Frame();
    }

    // The game calls one of its own private methods, as it does in play.
    protected static void CallPrivate(object target, string method) => AccessTools.Method(target.GetType(), method).Invoke(target, null);

    protected string Screen => string.Join("\n", GUILayout.Screen);

    public void Dispose()
    {
      if (GameManager.instance) GameManager.QuitGame();
      Directory.SetCurrentDirectory(m_previous_folder);
      Directory.Delete(m_folder, true);
    }
  }
}
