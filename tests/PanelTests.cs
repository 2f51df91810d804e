/*
 * Checks the panel window: toggling with F1 or the equals key only while a game is loaded, locking
 * character input, sizing from screen width and UI scale, showing cheats, and writing settings on
 * shutdown. Assertions read the lines recorded during the last Frame.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace tests
{
  public class PanelTests : PluginTest
  {
    string Window => GUILayout.Screen[0];

    [Fact]
    public void Panel_opens_and_closes_only_with_a_game_loaded()
    {
      Start();
      GameManager.QuitGame();
      Press();
      Assert.Empty(GUILayout.Screen);
      GameManager.LoadGame();
      TimeManager.Instance.NumberOfDay = 7;
      TimeManager.Instance.NumberOfYear = 3;
      Press(KeyCode.Equals);
      Assert.StartsWith("<b>Re:Legend Utils v1.7.0.0</b>", Window);
      Assert.True(MainUI.instance.characterInput);
      Click("Environment");
      Assert.Contains("[Text 1] 7\n[Text 2] 3", Screen);
      Press(KeyCode.Equals);
      Assert.Empty(GUILayout.Screen);
    }

    [Fact]
    public void Character_input_is_locked_while_open_when_disabled_in_ui()
    {
      Start("[Settings]\nEnableCharacterInput = false\n");
      Press();
      Assert.False(MainUI.instance.characterInput);
      Press();
      Assert.True(MainUI.instance.characterInput);
      Press();
      Click("Enable Character Input in UI");
      Assert.True(MainUI.instance.characterInput);
    }

    [Fact]
    public void Window_follows_screen_width_and_ui_scale()
    {
      Start();
      Press();
      // At the default screen width the window is 700 by 160 at x 480.
      Assert.Contains("(x:480, y:20, width:700, height:160)", Window);
      Slide(1, 1.5f);
      Click("Set");
      Frame();
      Assert.Contains("width:1050, height:240", Window);
      Click("Reset");
      UnityEngine.Screen.width = 3840;
      Frame();
      UnityEngine.Screen.width = 1920;
      // The width returns to 1920 without a Frame, so the window still shows the 3840 frame: Reset
      // restored scale 1, and doubling the width doubles the size to 1400 by 320 with x at 960.
      Assert.Contains("(x:960, y:20, width:1400, height:320)", Window);
    }

    [Fact]
    public void Typed_ui_scale_is_held_to_its_bounds_and_applies_only_on_set()
    {
      Start();
      Press();
      Click("Use Sliders");
      Type(1, "abc");
      Frame();
      // Unparseable text shows as the 0.5 bound, but the window keeps 700 until Set halves it to
      // 350 by 80.
      Assert.Contains("UI Scale: 0.5", Screen);
      Assert.Contains("width:700", Window);
      Click("Set");
      Frame();
      Assert.Contains("width:350, height:80", Window);
    }

    [Fact]
    public void Show_cheats_and_god_mode()
    {
      Start();
      Press();
      Assert.DoesNotContain("Enable God Mode", Screen);
      Click("Show Cheats");
      Assert.Contains("[ ] Reverse Time", Screen);
      Assert.Contains("[Button] Add Gold", Screen);
      Click("Enable God Mode");
      Assert.False(GameManager.instance.player.dmgEvent.damagable);
      GameManager.instance.player.dmgEvent.SetDamagable(1);
      Frame();
      // The game makes the player damagable again, but the next Frame turns it off once more.
      Assert.False(GameManager.instance.player.dmgEvent.damagable);
      Click("Enable God Mode");
      Assert.True(GameManager.instance.player.dmgEvent.damagable);
    }

    [Fact]
    public void Settings_are_written_back_on_shutdown_and_read_at_next_start()
    {
      Start();
      Press();
      Slide(1, 1.5f);
      Click("Set");
      Click("Show Cheats");
      GameManager.QuitGame();
      // Destroying the plug-in's object sends OnDestroy, which writes the settings the second
      // Start reads back.
      Object.Destroy(Plugin.gameObject);
      Assert.Contains("UserUIScale = 1.5", File.ReadAllText(ConfigPath));
      Start();
      Press();
      Assert.Contains("width:1050", Window);
      Assert.Contains("[x] Show Cheats", Screen);
    }
  }
}
