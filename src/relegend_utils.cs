/*
 * Adds an in-game settings and cheat window, drawn with Unity's immediate-mode GUI and toggled
 * with F1 or the equals key. It lets the player set gameplay scales (time, run speed, EXP,
 * life-skill EXP, taming, affinity, special spawn rate), change weather, season and date, teleport
 * between scenes, spawn items and creatures, and write extra save files. Awake binds each setting
 * to a BepInEx config entry and clamps it into its MIN/MAX range, and the window edits the runtime
 * fields. OnDestroy writes those fields back so they persist between launches. The constructor
 * installs the Harmony patches declared on hook, and the public singleton exposes this instance to
 * other code.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using HarmonyLib;
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace allezo
{
  /// <summary>
  /// BepInEx finds the plugin through this attribute; the first string is the plugin GUID, which
  /// BepInEx also uses to name the config file that Config binds to in Awake.
  /// </summary>
  [BepInPlugin("com.allezo.relegend_plugin.relegend_utils", "Re:Legend Utils", "1.7.0")]
  public class relegend_utils : BaseUnityPlugin
  {
    /// <summary>
    /// Each setting has a MIN/DEFAULT/MAX triple. Awake clamps loaded config values into [MIN,
    /// MAX], the sliders use the same range, and every Set handler clamps typed values into it, so
    /// no stored scale leaves its range through this class.
    /// </summary>
    internal const float MIN_USER_UI_SCALE = 0.5f;
    internal const float DEFAULT_USER_UI_SCALE = 1.0f;
    internal const float MAX_USER_UI_SCALE = 2.0f;
    internal const float MIN_TIME_SCALE = 0.0f;
    internal const float DEFAULT_TIME_SCALE = 1.0f;
    internal const float MAX_TIME_SCALE = 20.0f;
    internal const float MIN_RUN_SCALE = 1.0f;
    internal const float DEFAULT_RUN_SCALE = 1.0f;
    internal const float MAX_RUN_SCALE = 4.0f;
    internal const float MIN_EXP_SCALE = 1.0f;
    internal const float DEFAULT_EXP_SCALE = 1.0f;
    internal const float MAX_EXP_SCALE = 250.0f;
    internal const float MIN_LIFE_SKILL_EXP_SCALE = 1.0f;
    internal const float DEFAULT_LIFE_SKILL_EXP_SCALE = 1.0f;
    internal const float MAX_LIFE_SKILL_EXP_SCALE = 50.0f;
    internal const float MIN_TAMING_DIFFICULTY_SCALE = 0.0f;
    internal const float DEFAULT_TAMING_DIFFICULTY_SCALE = 1.0f;
    internal const float MAX_TAMING_DIFFICULTY_SCALE = 2.0f;
    internal const float MIN_MAGNUS_AFFINITY_SCALE = 0.0f;
    internal const float DEFAULT_MAGNUS_AFFINITY_SCALE = 1.0f;
    internal const float MAX_MAGNUS_AFFINITY_SCALE = 5.0f;
    internal const float MIN_NPC_AFFINITY_SCALE = 0.0f;
    internal const float DEFAULT_NPC_AFFINITY_SCALE = 1.0f;
    internal const float MAX_NPC_AFFINITY_SCALE = 5.0f;
    internal const float MIN_SPECIAL_MAGNUS_SCALE = 0.0f;
    internal const float DEFAULT_SPECIAL_MAGNUS_SCALE = 1.0f;
    internal const float MAX_SPECIAL_MAGNUS_SCALE = 1667.0f;
    /// <summary>
    /// File names for the three custom slots, which slot_to_filename picks for ids 3 to 5 depending
    /// on whether the session is single-player; the Saving tab itself only passes 0 to 2.
    /// </summary>
    internal const string SINGLEPLAYER_CUSTOM_SAVE0 = "CustomSaveFileSlot1.dat";
    internal const string MULTIPLAYER_CUSTOM_SAVE0 = "CustomMultiplayerSaveFileSlot1.dat";
    internal const string SINGLEPLAYER_CUSTOM_SAVE1 = "CustomSaveFileSlot2.dat";
    internal const string MULTIPLAYER_CUSTOM_SAVE1 = "CustomMultiplayerSaveFileSlot2.dat";
    internal const string SINGLEPLAYER_CUSTOM_SAVE2 = "CustomSaveFileSlot3.dat";
    internal const string MULTIPLAYER_CUSTOM_SAVE2 = "CustomMultiplayerSaveFileSlot3.dat";
    
    /// <summary>
    /// Set in Awake to the live plugin instance so other code can reach the settings through a
    /// static reference.
    /// </summary>
    public static relegend_utils singleton;
    /// <summary>
    /// Window visibility, flipped by the hotkey in Update; OnGUI draws nothing while it is false.
    /// </summary>
    private bool m_show_ui;
    /// <summary>
    /// Effective UI multiplier, recomputed by set_style before every window draw from the screen
    /// width and m_user_ui_scale; the 1.0 initial value only matters before the first draw.
    /// </summary>
    private float m_ui_scale = 1.0f;
    /// <summary>
    /// m_user_ui_scale is the applied UI size and m_user_ui_scale_update is the pending value that
    /// the slider or text box edits. Only the Set button copies the pending value across, so
    /// dragging the slider does not resize the window until Set is pressed.
    /// </summary>
    internal float m_user_ui_scale = DEFAULT_USER_UI_SCALE;
    internal float m_user_ui_scale_update = DEFAULT_USER_UI_SCALE;
    internal float m_time_scale = DEFAULT_TIME_SCALE;
    internal float m_run_scale = DEFAULT_RUN_SCALE;
    internal float m_exp_scale = DEFAULT_EXP_SCALE;
    internal float m_life_skill_exp_scale = DEFAULT_LIFE_SKILL_EXP_SCALE;
    internal float m_taming_difficulty_scale = DEFAULT_TAMING_DIFFICULTY_SCALE;
    internal float m_magnus_affinity_scale = DEFAULT_MAGNUS_AFFINITY_SCALE;
    internal float m_npc_affinity_scale = DEFAULT_NPC_AFFINITY_SCALE;
    internal float m_special_magnus_scale = DEFAULT_SPECIAL_MAGNUS_SCALE;
    /// <summary>
    /// Text copies of each scale, used when sliders are off. The text box edits these strings, and
    /// the scale itself changes only when Set parses them; the UI scale is the exception and is
    /// parsed on every pass.
    /// </summary>
    internal string m_user_ui_scale_text = DEFAULT_USER_UI_SCALE.ToString();
    internal string m_time_scale_text = DEFAULT_TIME_SCALE.ToString();
    internal string m_run_scale_text = DEFAULT_RUN_SCALE.ToString();
    internal string m_exp_scale_text = DEFAULT_EXP_SCALE.ToString();
    internal string m_life_skill_exp_scale_text = DEFAULT_LIFE_SKILL_EXP_SCALE.ToString();
    internal string m_taming_difficulty_scale_text = DEFAULT_TAMING_DIFFICULTY_SCALE.ToString();
    internal string m_magnus_affinity_scale_text = DEFAULT_MAGNUS_AFFINITY_SCALE.ToString();
    internal string m_npc_affinity_scale_text = DEFAULT_NPC_AFFINITY_SCALE.ToString();
    internal string m_special_magnus_scale_text = DEFAULT_SPECIAL_MAGNUS_SCALE.ToString();
    /// <summary>
    /// Input buffers for the cheat and spawn text boxes; they hold what was typed between passes
    /// because an IMGUI text field only returns the string it is given plus any edits.
    /// </summary>
    internal string m_add_current_gold = "";
    internal string m_add_current_pearls = "";
    internal string m_add_money = "";
    internal string m_item_name = "";
    internal string m_item_quantity = "1";
    internal string m_magnus_name = "";
    internal string m_magnus_level = "1";
    internal string m_day = "";
    internal string m_year = "";
    internal string m_scene_teleport_name = "";
    internal string m_custom_slot_name = "";
    /// <summary>
    /// The enum order sets both the toolbar labels, through Enum.GetNames, and the integers the
    /// switch in main_window compares against, so a new tab needs an enum member and a matching
    /// case.
    /// </summary>
    internal enum tabs { Player, Affinity, Spawn, Environment, Teleport, Saving };
    internal readonly string[] m_tabs = Enum.GetNames(typeof(tabs));
    /// <summary>
    /// Index of the selected tab, starting at 0 for Player; it has no config entry, so it is kept
    /// only for the current session.
    /// </summary>
    internal int m_toolbar;
    /// <summary>
    /// Runtime copies of the boolean settings. Those with a matching ConfigEntry are loaded in
    /// Awake and saved in OnDestroy. m_set_shadow_magnus, m_set_celestial_magnus, m_enable_saving
    /// and m_enable_experimental_loading have no entry and start false on each launch.
    /// </summary>
    internal bool m_enable_autosave = true;
    internal bool m_enable_godmode;
    internal bool m_enable_charinput = true;
    internal bool m_show_cheats;
    internal bool m_reverse_time;
    internal bool m_use_sliders = true;
    internal bool m_set_shadow_magnus;
    internal bool m_set_celestial_magnus;
    internal bool m_autosave_selected_slot;
    internal bool m_enable_saving;
    internal bool m_enable_experimental_loading;
    /// <summary>
    /// Maps lowercase item keys to the item database's own keys so the Give Item box can match
    /// names without regard to case; Update fills it the first time the window is opened.
    /// </summary>
    internal Dictionary<string, string> m_item_db = new Dictionary<string, string>();

    /// <summary>
    /// Config handles for the runtime fields above, kept so OnDestroy can write the current values
    /// back.
    /// </summary>
    internal ConfigEntry<bool> m_config_enable_autosave;
    internal ConfigEntry<bool> m_config_show_cheats;
    internal ConfigEntry<bool> m_config_enable_godmode;
    internal ConfigEntry<bool> m_config_enable_charinput;
    internal ConfigEntry<bool> m_config_reverse_time;
    internal ConfigEntry<bool> m_config_use_sliders;
    internal ConfigEntry<float> m_config_user_ui_scale;
    internal ConfigEntry<float> m_config_time_scale;
    internal ConfigEntry<float> m_config_run_scale;
    internal ConfigEntry<float> m_config_exp_scale;
    internal ConfigEntry<float> m_config_life_skill_exp_scale;
    internal ConfigEntry<float> m_config_taming_difficulty_scale;
    internal ConfigEntry<float> m_config_magnus_affinity_scale;
    internal ConfigEntry<float> m_config_npc_affinity_scale;
    internal ConfigEntry<float> m_config_special_magnus_scale;
    internal ConfigEntry<string> m_config_custom_slot_name;
    internal ConfigEntry<bool> m_config_autosave_selected_slot;

    /// <summary>
    /// Patches are applied in the constructor, before Awake runs. CreateAndPatchAll creates a
    /// Harmony instance and applies every patch attribute declared on the hook type.
    /// </summary>
    public relegend_utils()
    {
      Harmony.CreateAndPatchAll(typeof(hook));
    }

    /// <summary>
    /// Binds each setting under the Settings or Saving section, which creates the entry with the
    /// given default and description if the file lacks it, then copies the value into the runtime
    /// field. Floats are clamped here because the file can hold any number; for example, a
    /// TimeScale of 35 loads as 20 and a RunScale of 0.5 loads as 1.
    /// </summary>
    private void Awake()
    {
      singleton = this;
      m_config_enable_autosave = Config.Bind("Settings", "EnableAutosave", true, "Toggles the game's autosaving.");
      m_enable_autosave = m_config_enable_autosave.Value;
      m_config_enable_godmode = Config.Bind("Settings", "EnableGodMode", false, "Toggles damage on your character.");
      m_enable_godmode = m_config_enable_godmode.Value;
      m_config_show_cheats = Config.Bind("Settings", "ShowCheats", false, "Toggles the visiblity of some of the more hacky features of the mod.");
      m_show_cheats = m_config_show_cheats.Value;
      m_config_enable_charinput = Config.Bind("Settings", "EnableCharacterInput", true, "Toggles input for your character when the mod's UI is open.");
      m_enable_charinput = m_config_enable_charinput.Value;
      m_config_reverse_time = Config.Bind("Settings", "ReverseTime", false, "Toggles if time should go backwards.");
      m_reverse_time = m_config_reverse_time.Value;
      m_config_use_sliders = Config.Bind("Settings","UseSliders", true, "Toggles if sliders should be used in the GUI for game scales.");
      m_use_sliders = m_config_use_sliders.Value;
      m_config_user_ui_scale = Config.Bind("Settings","UserUIScale", DEFAULT_USER_UI_SCALE, "The amount that the mod's UI is scaled by. A value of 1.0 is normal size based on resolution. Anywhere inbetween 0.5 and 1.0 makes the mod UI smaller and anything above " + DEFAULT_USER_UI_SCALE.ToString() + " makes it larger. Maximum value is " + MAX_USER_UI_SCALE.ToString() + ".");
      // The pending UI scale starts equal to the applied one, so the UI Scale box shows the loaded
      // value and Set does nothing until it is changed.
      m_user_ui_scale = Mathf.Clamp(m_config_user_ui_scale.Value,MIN_USER_UI_SCALE, MAX_USER_UI_SCALE);
      m_user_ui_scale_update = m_user_ui_scale;
      m_config_time_scale = Config.Bind("Settings", "TimeScale", DEFAULT_TIME_SCALE, "The amount that time is scaled by. A value of 0.0 stops time. A value of 1.0 is normal speed. Anywhere inbetween 0.0 and 1.0 slows time and anything above 1.0 speeds it up. Maximum value is " + MAX_TIME_SCALE.ToString() + ".");
      m_time_scale = Mathf.Clamp(m_config_time_scale.Value, MIN_TIME_SCALE, MAX_TIME_SCALE);
      m_config_run_scale = Config.Bind("Settings", "RunScale", DEFAULT_RUN_SCALE, "The amount that run speed is scaled by. A value of 1.0 is normal. Anything above 1.0 speeds it up however this will also inhibit the effects of the Haste Rune. Maximum value is " + MAX_RUN_SCALE.ToString() + ".");
      m_run_scale = Mathf.Clamp(m_config_run_scale.Value, MIN_RUN_SCALE, MAX_RUN_SCALE);
      m_config_exp_scale = Config.Bind("Settings", "EXPScale", DEFAULT_EXP_SCALE, "The amount that gained EXP is scaled by. A value of " + DEFAULT_EXP_SCALE.ToString("F1") + " is normal. Anything above " + DEFAULT_EXP_SCALE.ToString("F1") + " multiplies it. Maximum value is " + MAX_EXP_SCALE.ToString("F1") + ".");
      m_exp_scale = Mathf.Clamp(m_config_exp_scale.Value, MIN_EXP_SCALE, MAX_EXP_SCALE);
      m_config_life_skill_exp_scale = Config.Bind("Settings", "LifeSkillEXPScale", DEFAULT_LIFE_SKILL_EXP_SCALE, "The amount that gained Life Skill EXP is scaled by. A value of " + DEFAULT_LIFE_SKILL_EXP_SCALE.ToString("F1") + " is normal. Anything above " + DEFAULT_LIFE_SKILL_EXP_SCALE.ToString("F1") + " multiplies it. Maximum value is " + MAX_LIFE_SKILL_EXP_SCALE.ToString("F1") + ".");
      m_life_skill_exp_scale = Mathf.Clamp(m_config_life_skill_exp_scale.Value, MIN_LIFE_SKILL_EXP_SCALE, MAX_LIFE_SKILL_EXP_SCALE);
      m_config_taming_difficulty_scale = Config.Bind("Settings", "TamingDifficultyScale", DEFAULT_TAMING_DIFFICULTY_SCALE, "The amount that taming difficulty is scaled by. A value of 0.0 makes it impossible to fail taming a magnus. A value of 1.0 is normal difficulty. Anywhere inbetween 0.0 and 1.0 is easier taming and anything above 1.0 is harder. Maximum value is " + MAX_TAMING_DIFFICULTY_SCALE.ToString() + ".");
      m_taming_difficulty_scale = Mathf.Clamp(m_config_taming_difficulty_scale.Value, MIN_TAMING_DIFFICULTY_SCALE, MAX_TAMING_DIFFICULTY_SCALE);
      m_config_magnus_affinity_scale = Config.Bind("Settings", "MagnusAffinityScale", DEFAULT_MAGNUS_AFFINITY_SCALE, "The amount that affinity/intimacy given to your magnus is scaled by via all methods (Talk, Feed, and Brush). A value of 0.0 makes it impossible for your magnus to gain affinity. A value of 1.0 is normal gain rate. Anywhere inbetween 0.0 and 1.0 is less affinity gain and anything above 1.0 is more affinity gain. Maximum value is " + MAX_MAGNUS_AFFINITY_SCALE.ToString() + ". No matter this setting, your magnus can still lose affinity via various conditions.");
      m_magnus_affinity_scale = Mathf.Clamp(m_config_magnus_affinity_scale.Value, MIN_MAGNUS_AFFINITY_SCALE, MAX_MAGNUS_AFFINITY_SCALE);
      m_config_npc_affinity_scale = Config.Bind("Settings", "NPCAffinityScale", DEFAULT_NPC_AFFINITY_SCALE, "The amount that earned affinity/intimacy with villagers is scaled by via all methods (Talk, Gift, and Festival). A value of 0.0 makes it impossible for you to gain or lose affinity. A value of 1.0 is normal gain rate. Anywhere inbetween 0.0 and 1.0 is less affinity gain and anything above 1.0 is more affinity gain. Maximum value is " + MAX_NPC_AFFINITY_SCALE.ToString());
      m_npc_affinity_scale = Mathf.Clamp(m_config_npc_affinity_scale.Value, MIN_NPC_AFFINITY_SCALE, MAX_NPC_AFFINITY_SCALE);
      m_config_special_magnus_scale = Config.Bind("Settings", "SpecialMagnusScale", DEFAULT_SPECIAL_MAGNUS_SCALE, "The amount that the spawn rate of special magnus (shadow and celestial) is scaled by on all maps other than Event Island. A value of 0.0 makes it impossible for special magnus to spawn. A value of 1.0 is normal spawn rate. Anywhere inbetween 0.0 and 1.0 is rarer spawning and anything above 1.0 is more common spawning. Maximum value is " + MAX_SPECIAL_MAGNUS_SCALE.ToString() + " and this results in a 100% special magnus spawn rate.");
      m_special_magnus_scale = Mathf.Clamp(m_config_special_magnus_scale.Value, MIN_SPECIAL_MAGNUS_SCALE, MAX_SPECIAL_MAGNUS_SCALE);
      // The custom slot name is taken as-is with no checks; the Backup button passes it straight
      // to save_file(string).
      m_config_custom_slot_name = Config.Bind("Saving", "CustomSlotName", "", "Custom save slot file name.");
      m_custom_slot_name = m_config_custom_slot_name.Value;
      m_config_autosave_selected_slot = Config.Bind("Saving", "AutosaveSelectedSlot", false, "Toggles if autosave (when active) should save to the previously saved/loaded slot. If not enabled autosave will continue to save to the last saved/loaded slot.");
      m_autosave_selected_slot = m_config_autosave_selected_slot.Value;
    }

    /// <summary>
    /// Derives the UI scale from horizontal resolution relative to 1920 pixels, never below 1, then
    /// multiplies it by the user factor and sizes fonts and slider parts from the result. For
    /// example, 2560 pixels wide gives 1.333, and a user factor of 1.5 makes 2.0, so 14-point text
    /// becomes 28. At 1280 wide the ratio 0.667 is raised to 1, and a factor of 0.5 then gives
    /// 7-point text. It changes the shared GUI.skin, so it runs before the window is built on each
    /// pass.
    /// </summary>
    internal void set_style()
    {
      m_ui_scale = Screen.width / 1920.0f;
      if (m_ui_scale < 1.0f) m_ui_scale = 1.0f;
      m_ui_scale *= m_user_ui_scale;
      // Near-black, nearly opaque tint applied to every control drawn after this point.
      GUI.backgroundColor = new Color(0.1f, 0.1f, 0.1f, 0.97f);
      GUI.skin.box.fontSize =(int)(14 * m_ui_scale);
      GUI.skin.button.fontSize =(int)(14 * m_ui_scale);
      GUI.skin.horizontalSlider.fixedHeight =(int)(14 * m_ui_scale);
      GUI.skin.horizontalSliderThumb.fixedHeight =(int)(14 * m_ui_scale);
      GUI.skin.horizontalSliderThumb.fixedWidth =(int)(14 * m_ui_scale);
      GUI.skin.label.fontSize =(int)(14 * m_ui_scale);
      // Labels default to right alignment so captions sit next to the text boxes beside them;
      // several tabs change this for one label and restore it from tmp_alignment.
      GUI.skin.label.alignment = TextAnchor.MiddleRight;
      GUI.skin.textField.fontSize =(int)(14 * m_ui_scale);
      GUI.skin.toggle.fontSize =(int)(14 * m_ui_scale);
      GUI.skin.window.fontSize =(int)(16 * m_ui_scale);
      GUI.skin.window.border.top =(int)(18 * m_ui_scale);
    }
    /// <summary>
    /// Unity can call OnGUI several times per frame. The window is built only while it is visible
    /// and a game scene is loaded. The run-speed and god-mode effects below are reapplied on every
    /// call while the scene exists, even with the window closed.
    /// </summary>
    internal void OnGUI()
    {
      // Unity's bool conversion on an Object is false both for null and for a destroyed instance,
      // so this check also covers a GameManager torn down during a scene change.
      bool game_scene_loaded = (bool)GameManager.instance;
      if (m_show_ui && game_scene_loaded)
      {
        set_style();
        // Exceptions from building the window are logged at info level, so the run-speed and
        // god-mode code below still runs after a failure inside the window.
        try
        {
          // Window id 0 is placed at a quarter of the screen width and 20 pixels down, with a
          // minimum size scaled by m_ui_scale; GUILayout grows it to fit its content. The title
          // shows the plugin assembly's version, and the null-conditional leaves it blank if there
          // is no version.
          GUILayout.Window(0, new Rect(Screen.width / 4, 20.0f, Mathf.Round(700 * m_ui_scale), Mathf.Round(160 * m_ui_scale)), main_window, $"<b>Re:Legend Utils v{typeof(relegend_utils).Assembly.GetName().Version?.ToString()}</b>");
        }
        catch (Exception ex)
        {
          Logger.LogInfo(ex);
        }
      }
      if (game_scene_loaded)
      {
        // Only values above 1 are pushed here on each call. A return to 1.0 is written by the
        // change checks in main_window_player_tab, because this branch then stops setting the
        // multiplier.
        if (m_run_scale > 1.0f)
        {
          GameManager.instance.player.Movement.movementMultiplier = m_run_scale;
        }
        // God mode is reapplied on every call while it is enabled; switching it off happens once,
        // in the toggle's change check in main_window.
        if (m_enable_godmode)
        {
          set_god_mode(true);
        }
      }
    }
    /// <summary>
    /// Copies every persisted runtime field back into its ConfigEntry when the plugin object is
    /// destroyed, so the next Awake loads it. Values typed into text boxes but not applied with Set
    /// are not saved, and the UI scale saved is the applied one, not a pending slider value.
    /// </summary>
    internal void OnDestroy()
    {
      m_config_enable_autosave.Value = m_enable_autosave;
      m_config_enable_godmode.Value = m_enable_godmode;
      m_config_show_cheats.Value = m_show_cheats;
      m_config_enable_charinput.Value = m_enable_charinput;
      m_config_reverse_time.Value = m_reverse_time;
      m_config_use_sliders.Value = m_use_sliders;
      m_config_user_ui_scale.Value = m_user_ui_scale;
      m_config_time_scale.Value = m_time_scale;
      m_config_run_scale.Value = m_run_scale;
      m_config_exp_scale.Value = m_exp_scale;
      m_config_life_skill_exp_scale.Value = m_life_skill_exp_scale;
      m_config_taming_difficulty_scale.Value = m_taming_difficulty_scale;
      m_config_magnus_affinity_scale.Value = m_magnus_affinity_scale;
      m_config_npc_affinity_scale.Value = m_npc_affinity_scale;
      m_config_special_magnus_scale.Value = m_special_magnus_scale;
      m_config_custom_slot_name.Value = m_custom_slot_name;
      m_config_autosave_selected_slot.Value = m_autosave_selected_slot;
    }
    /// <summary>
    /// Builds the window body: a header row of global toggles, the UI scale control, then a toolbar
    /// whose selected index decides which tab is laid out. Scales follow one pattern throughout:
    /// with sliders on, the field changes immediately; with sliders off, the text takes effect only
    /// when Set parses and clamps it.
    /// </summary>
    internal void main_window(int id)
    {
      GUILayout.BeginVertical();
      GUILayout.Space(Mathf.Round(14 * m_ui_scale));
      GUILayout.Box("Coded by <color=#0080ffff>GalroVan</color> at <color=#0080ffff>https://allezo.example/</color>");
      GUILayout.BeginHorizontal();
      GUILayout.BeginVertical();
      m_enable_autosave = GUILayout.Toggle(m_enable_autosave, "Enable Autosave");
      if (m_show_cheats)
      {
        // Clearing GUI.changed just before the toggle makes the check below react only to this
        // toggle, not to controls drawn earlier in the same pass.
        GUI.changed = false;
        m_enable_godmode = GUILayout.Toggle(m_enable_godmode, "Enable God Mode");
        if (GUI.changed)
        {
          // Applies the new state once; this is the only place god mode is switched off, since
          // OnGUI reapplies it only while it is on.
          set_god_mode(m_enable_godmode);
        }
      }
      GUILayout.EndVertical();
      GUILayout.BeginVertical();
      m_show_cheats = GUILayout.Toggle(m_show_cheats, "Show Cheats");
      if (m_show_cheats)
      {
        m_reverse_time = GUILayout.Toggle(m_reverse_time, "Reverse Time");
      }
      GUILayout.EndVertical();
      GUILayout.BeginVertical();
      GUI.changed = false;
      // When this toggle changes while the window is open, turning it off disables character input
      // right away and turning it on calls WaitBeforeEnablingControl.
      m_enable_charinput = GUILayout.Toggle(m_enable_charinput, "Enable Character Input in UI");
      if(GUI.changed)
      {
        if (m_enable_charinput)
        {
          MainUI.instance.WaitBeforeEnablingControl();
        }
        else
        {
          MainUI.instance.DisableCharacterInput();
        }
      }
      m_use_sliders = GUILayout.Toggle(m_use_sliders, "Use Sliders");
      GUILayout.EndVertical();
      GUILayout.EndHorizontal();
      GUILayout.BeginHorizontal();      
      GUILayout.BeginVertical();
      // The box shows the pending value, so it follows the slider while dragging, before Set is
      // pressed.
      GUILayout.Box("UI Scale: " + m_user_ui_scale_update.ToString());
      if (m_use_sliders)
      {
        m_user_ui_scale_update = GUILayout.HorizontalSlider(m_user_ui_scale_update, relegend_utils.MIN_USER_UI_SCALE, relegend_utils.MAX_USER_UI_SCALE);
        m_user_ui_scale_text = m_user_ui_scale_update.ToString();
      }
      else
      {
        // In text mode the pending value is parsed on every pass. float.TryParse leaves 0 on
        // failure and the clamp then raises it, so typing abc shows 0.5 and typing 3 shows 2,
        // while m_user_ui_scale stays untouched until Set.
        m_user_ui_scale_text = GUILayout.TextField(m_user_ui_scale_text);
        float.TryParse(m_user_ui_scale_text, out m_user_ui_scale_update);
        m_user_ui_scale_update = Mathf.Clamp(m_user_ui_scale_update, relegend_utils.MIN_USER_UI_SCALE, relegend_utils.MAX_USER_UI_SCALE);
      }
      GUILayout.EndVertical();
      // Set applies the pending size and rewrites the text, so the box shows the clamped value
      // rather than what was typed.
      if (GUILayout.Button("Set"))
      {
        m_user_ui_scale = m_user_ui_scale_update;
        m_user_ui_scale_text = m_user_ui_scale_update.ToString();
      }
      if (GUILayout.Button("Reset"))
      {
        m_user_ui_scale = relegend_utils.DEFAULT_USER_UI_SCALE;
        m_user_ui_scale_update = relegend_utils.DEFAULT_USER_UI_SCALE;
        m_user_ui_scale_text = relegend_utils.DEFAULT_USER_UI_SCALE.ToString();
      }
      GUILayout.EndHorizontal();
      // Toolbar returns the clicked tab index. tmp_alignment records the skin's label alignment so
      // tabs that change it can put it back.
      m_toolbar = GUILayout.Toolbar(m_toolbar, m_tabs);
      TextAnchor tmp_alignment = GUI.skin.label.alignment;
      switch (m_toolbar)
      {
        // The Player tab is drawn by its own method; the other tabs are laid out inline below.
        case (int)tabs.Player:
        {
          main_window_player_tab();
          break;
        }
        case (int)tabs.Affinity:
        {
          // Two columns: the left holds each scale's box and its slider or text field, and the
          // right holds its Reset button and, in text mode only, its Set button.
          GUILayout.BeginHorizontal();
          GUILayout.BeginVertical();
          GUILayout.Box("Magnus Affinity Gain Scale: " + m_magnus_affinity_scale.ToString());
          if (m_use_sliders)
          {
            m_magnus_affinity_scale = GUILayout.HorizontalSlider(m_magnus_affinity_scale, relegend_utils.MIN_MAGNUS_AFFINITY_SCALE, relegend_utils.MAX_MAGNUS_AFFINITY_SCALE);
            m_magnus_affinity_scale_text = m_magnus_affinity_scale.ToString();
          }
          else
          {
            m_magnus_affinity_scale_text = GUILayout.TextField(m_magnus_affinity_scale_text);
          }
          GUILayout.Box("NPC Affinity Gain Scale: " + m_npc_affinity_scale.ToString());
          if (m_use_sliders)
          {
            m_npc_affinity_scale = GUILayout.HorizontalSlider(m_npc_affinity_scale, relegend_utils.MIN_NPC_AFFINITY_SCALE, relegend_utils.MAX_NPC_AFFINITY_SCALE);
            m_npc_affinity_scale_text = m_npc_affinity_scale.ToString();
          }
          else
          {
            m_npc_affinity_scale_text = GUILayout.TextField(m_npc_affinity_scale_text);
          }
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          if (GUILayout.Button("Reset"))
          {
            m_magnus_affinity_scale = relegend_utils.DEFAULT_MAGNUS_AFFINITY_SCALE;
            m_magnus_affinity_scale_text = relegend_utils.DEFAULT_MAGNUS_AFFINITY_SCALE.ToString();
          }
          // Set appears only in text mode. A failed parse leaves the scale and its text unchanged;
          // a valid value is clamped, so 9 becomes 5, and the text is rewritten to the clamped
          // value.
          if (!m_use_sliders && GUILayout.Button("Set"))
          {
            float new_magnus_affinity_scale = m_magnus_affinity_scale;
            if (float.TryParse(m_magnus_affinity_scale_text, out new_magnus_affinity_scale))
            {
              m_magnus_affinity_scale = Mathf.Clamp(new_magnus_affinity_scale, MIN_MAGNUS_AFFINITY_SCALE, MAX_MAGNUS_AFFINITY_SCALE);
              m_magnus_affinity_scale_text = m_magnus_affinity_scale.ToString();
            }
          }
          // In slider mode the Set buttons are absent, so flexible space pushes the next Reset
          // button down to line up with its own slider row.
          if (m_use_sliders) GUILayout.FlexibleSpace();
          if (GUILayout.Button("Reset"))
          {
            m_npc_affinity_scale = relegend_utils.DEFAULT_NPC_AFFINITY_SCALE;
            m_npc_affinity_scale_text = relegend_utils.DEFAULT_NPC_AFFINITY_SCALE.ToString();
          }
          if (!m_use_sliders && GUILayout.Button("Set"))
          {
            float new_npc_affinity_scale = m_npc_affinity_scale;
            if (float.TryParse(m_npc_affinity_scale_text, out new_npc_affinity_scale))
            {
              m_npc_affinity_scale = Mathf.Clamp(new_npc_affinity_scale, MIN_NPC_AFFINITY_SCALE, MAX_NPC_AFFINITY_SCALE);
              m_npc_affinity_scale_text = m_npc_affinity_scale.ToString();
            }
          }
          if (m_use_sliders) GUILayout.FlexibleSpace();
          GUILayout.EndVertical();
          GUILayout.EndHorizontal();
          break;
        }
        case (int)tabs.Spawn:
        {
          // Everything on this tab, including the special spawn scale, is hidden unless Show
          // Cheats is on.
          if (m_show_cheats)
          {
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            GUILayout.Box("Special Magnus Spawning Scale: " + m_special_magnus_scale.ToString());
            if (m_use_sliders)
            {
              m_special_magnus_scale = GUILayout.HorizontalSlider(m_special_magnus_scale, relegend_utils.MIN_SPECIAL_MAGNUS_SCALE, relegend_utils.MAX_SPECIAL_MAGNUS_SCALE);
              m_special_magnus_scale_text = m_special_magnus_scale.ToString();
            }
            else
            {
              m_special_magnus_scale_text = GUILayout.TextField(m_special_magnus_scale_text);
            }
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            if (GUILayout.Button("Reset"))
            {
              m_special_magnus_scale = relegend_utils.DEFAULT_SPECIAL_MAGNUS_SCALE;
              m_special_magnus_scale_text = relegend_utils.DEFAULT_SPECIAL_MAGNUS_SCALE.ToString();
            }
            if (!m_use_sliders && GUILayout.Button("Set"))
            {
              float new_special_magnus_scale = m_special_magnus_scale;
              if (float.TryParse(m_special_magnus_scale_text, out new_special_magnus_scale))
              {
                m_special_magnus_scale = Mathf.Clamp(new_special_magnus_scale, MIN_SPECIAL_MAGNUS_SCALE, MAX_SPECIAL_MAGNUS_SCALE);
                m_special_magnus_scale_text = m_special_magnus_scale.ToString();
              }
            }
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
            GUILayout.Box("Magnus & Item Spawning");
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            GUILayout.Label("Item Name: ");
            GUILayout.Label("Magnus Name: ");
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            // The text boxes are length-capped at 40 characters for names and 3 characters for
            // counts, so quantity and level cannot go above 999.
            m_item_name = GUILayout.TextField(m_item_name, 40);
            m_magnus_name = GUILayout.TextField(m_magnus_name, 40);
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            GUILayout.Label("Quantity: ");
            GUILayout.Label("Level: ");
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            m_item_quantity = GUILayout.TextField(m_item_quantity, 3);
            m_magnus_level = GUILayout.TextField(m_magnus_level, 3);
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            // Quantity parsing: unparsable or negative text falls back to 1, while 0 passes
            // through and the amount > 0 check below then gives nothing. For example, abc or -5
            // gives one item and 0 gives none.
            if (GUILayout.Button("Give Item"))
            {
              int amount = 1;
              if(!int.TryParse(m_item_quantity, out amount) || amount < 0)
              {
                amount = 1;
              }
              try
              {
                // The typed name is trimmed and lowercased, and its spaces become underscores,
                // before the lookup, so ' Iron Ore ' would be looked up as iron_ore. On a match,
                // the box is replaced with the database's own key; an unknown name does nothing.
                // Exceptions from AddItem are logged instead of escaping the window.
                if (amount > 0 && m_item_db.TryGetValue(m_item_name.Trim().ToLower().Replace(' ', '_'), out string item))
                {
                  m_item_name = item;
                  InventoryManagerRework.instance.AddItem(m_item_name, amount, SlotType.Inventory);
                }
              }
              catch (Exception ex)
              {
                Logger.LogInfo(ex);
              }
            }
            // The && chain parses only after a click. Enum.TryParse ignores case here, so after
            // trimming and replacing spaces with underscores any capitalisation of an enum name
            // matches. It also accepts numeric text, which the >= 0 check limits to non-negative
            // values.
            if (GUILayout.Button("Spawn Magnus") && Enum.TryParse(m_magnus_name.Trim().Replace(' ', '_'), true, out Magnus magnus_id) && (int)magnus_id >= 0)
            {
              // The box is rewritten with the enum name, or with the number itself if that value
              // has no name.
              m_magnus_name = magnus_id.ToString();
              int level = 1;
              // Level uses the same fallback as quantity: bad or negative text gives 1, and 0
              // spawns nothing.
              if(!int.TryParse(m_magnus_level, out level) || level < 0)
              {
                level = 1;
              }
              if (level > 0)
              {
                // insideUnitCircle returns a point inside a disc of radius 1. Scaled by 3 and
                // added to x and z, it places the creature up to 3 units from the player on the
                // horizontal plane, at the player's height.
                float spawn_radius = 3.0f;
                Vector3 spawn_vector = GameManager.instance.player.transform.position;
                Vector2 offset = UnityEngine.Random.insideUnitCircle * spawn_radius;
                spawn_vector.x += offset.x;
                spawn_vector.z += offset.y;
                MonsterHandler mh = MonsterInstantiateManager.instance.InstantiateMonster(magnus_id, spawn_vector);
                SceneName scene;
                // Setup continues only if a handler was created and the player's scene id string
                // parses as a SceneName, because that value is passed to SetUp below.
                if ((mh != null) && Enum.TryParse(GameManager.instance.player.sceneID, out scene))
                {
                  mh.Variable.SetUp(GameManager.instance.player.transform, 0, spawn_radius);
                  // Both type flags are checked in order, so celestial would win if both were set;
                  // the toggles below keep at most one of them on.
                  if (m_set_shadow_magnus)
                  {
                    mh.Stat.magnusType = MagnusType.ShadowMagnus;
                  }
                  if (m_set_celestial_magnus)
                  {
                    mh.Stat.magnusType = MagnusType.CelestialMagnus;
                  }
                  // magnusType is assigned before the stat block is rebuilt for the requested
                  // level and before SpecialMagnusCheck runs.
                  mh.Stat.InitializeMonsterStat(new Stat(level, mh.Stat.enumMonsterName));
                  mh.Stat.SpecialMagnusCheck();
                  // Only in a multiplayer-ready session does the network handler get spawn id -1
                  // and the player's scene id, both before SetUp is called.
                  if (MainMenuStat.instance.IsMultiplayerReady)
                  {
                    mh.networkHandler.monsterSpawnID = -1;
                    mh.networkHandler.sceneID = GameManager.instance.player.sceneID;
                  }
                  mh.SetUp((int)scene, (int)GameManager.instance.player.playerID);
                  mh.SetUpCanvasCamera(Camera.main);
                  // The spawned creature is marked as not a mini boss and given an empty special
                  // item drop name before MaxRegen is called.
                  mh.Damage.miniBoss = false;
                  mh.Damage.specialItemDropName = "";
                  mh.Stat.MaxRegen();
                  // Registration with ResourceNodeScript is skipped when it has no instance;
                  // MonsterManager.Spawn is called either way.
                  if (ResourceNodeScript.instance != null)
                  {
                    ResourceNodeScript.instance.AddMonster(mh.gameObject);
                  }
                  MonsterManager.instance.Spawn(mh);
                }
              }
            }
            GUILayout.BeginHorizontal();
            // Each type toggle clears GUI.changed first so only its own change is seen. Turning
            // one on turns the other off, and turning one off leaves the other alone.
            GUI.changed = false;
            m_set_shadow_magnus = GUILayout.Toggle(m_set_shadow_magnus, "Shadow Magnus");
            if (GUI.changed)
            {
              if (m_set_shadow_magnus)
              {
                m_set_celestial_magnus = false;
              }
            }
            GUI.changed = false;
            m_set_celestial_magnus = GUILayout.Toggle(m_set_celestial_magnus, "Celestial Magnus");
            if (GUI.changed)
            {
              if (m_set_celestial_magnus)
              {
                m_set_shadow_magnus = false;
              }
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
          }
          else
          {
            // Labels are centered for this notice, then alignment is restored from tmp_alignment
            // so later labels keep the skin's setting.
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUILayout.Label("Enable <color=red>Show Cheats</color> to spawn items and magnus.");
            GUI.skin.label.alignment = tmp_alignment;
          }
          break;
        }
        case (int)tabs.Environment:
        {
          // Each weather button overwrites the weather in entry 0 of weatherData and then calls
          // CheckWeather on the game's weather controller; no other entry is changed.
          GUILayout.Box("Vokka Weather");
          GUILayout.BeginHorizontal();
          GUILayout.BeginVertical();
          if (GUILayout.Button("Clear"))
          {
            WeatherManager.instance.weatherData[0].weather = Weather.Clear;
            GameManager.instance.weatherController.CheckWeather();
          }
          if (GUILayout.Button("Sandstorm"))
          {
            WeatherManager.instance.weatherData[0].weather = Weather.Dust;
            GameManager.instance.weatherController.CheckWeather();
          }
          if (GUILayout.Button("Hurricane"))
          {
            WeatherManager.instance.weatherData[0].weather = Weather.Hurricane;
            GameManager.instance.weatherController.CheckWeather();
          }
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          if (GUILayout.Button("Rain"))
          {
            WeatherManager.instance.weatherData[0].weather = Weather.Rain;
            GameManager.instance.weatherController.CheckWeather();
            // Rain and Thunderstorm also water the home farm right away through water_farm_crops.
            water_farm_crops();
          }
          if (GUILayout.Button("Thunderstorm"))
          {
            WeatherManager.instance.weatherData[0].weather = Weather.Thunderstorm;
            GameManager.instance.weatherController.CheckWeather();
            water_farm_crops();
          }
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          if (GUILayout.Button("Snow"))
          {
            WeatherManager.instance.weatherData[0].weather = Weather.Snow;
            GameManager.instance.weatherController.CheckWeather();
          }
          if (GUILayout.Button("Snowstorm"))
          {
            WeatherManager.instance.weatherData[0].weather = Weather.Snowstorm;
            GameManager.instance.weatherController.CheckWeather();
          }
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          if (GUILayout.Button("Ash"))
          {
            WeatherManager.instance.weatherData[0].weather = Weather.Ash;
            GameManager.instance.weatherController.CheckWeather();
          }
          if (GUILayout.Button("Ash Plus"))
          {
            WeatherManager.instance.weatherData[0].weather = Weather.AshPlus;
            GameManager.instance.weatherController.CheckWeather();
          }
          GUILayout.EndVertical();
          GUILayout.EndHorizontal();
          GUILayout.Box("Season, Day & Year");
          GUILayout.BeginHorizontal();
          // Each season button sets CurrentSeason and then calls ChangeSeason, so ChangeSeason
          // runs with the new season already in place; Autumn maps to Seasons.Fall.
          if (GUILayout.Button("Spring"))
          {
            TimeManager.Instance.CurrentSeason = Seasons.Spring;
            SeasonManager.instance.ChangeSeason();
          }
          if (GUILayout.Button("Summer"))
          {
            TimeManager.Instance.CurrentSeason = Seasons.Summer;
            SeasonManager.instance.ChangeSeason();
          }
          if (GUILayout.Button("Autumn"))
          {
            TimeManager.Instance.CurrentSeason = Seasons.Fall;
            SeasonManager.instance.ChangeSeason();
          }
          if (GUILayout.Button("Winter"))
          {
            TimeManager.Instance.CurrentSeason = Seasons.Winter;
            SeasonManager.instance.ChangeSeason();
          }
          GUILayout.EndHorizontal();
          GUILayout.BeginHorizontal();
          GUILayout.BeginVertical();
          // The labels show the current day and year; Update refills the boxes beside them from
          // those values each time the window is toggled.
          GUILayout.Label("Day #(" + TimeManager.Instance.NumberOfDay.ToString() + "): ");
          GUILayout.Label("Year #(" + TimeManager.Instance.NumberOfYear.ToString() + "): ");
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          m_day = GUILayout.TextField(m_day);
          m_year = GUILayout.TextField(m_year);
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          int temp_day;
          if (GUILayout.Button("Set Day"))
          {
            // Only days 1 to 28 are accepted; 0, 29 or non-numeric text is ignored without any
            // message.
            if (int.TryParse(m_day, out temp_day) && temp_day > 0 && temp_day <= 28)
            {
              TimeManager.Instance.NumberOfDay = temp_day;
            }
          }
          int temp_year;
          if (GUILayout.Button("Set Year"))
          {
            // Any positive year is accepted, and 0, negative or non-numeric text is ignored.
            if (int.TryParse(m_year, out temp_year) && temp_year > 0)
            {
              TimeManager.Instance.NumberOfYear = temp_year;
            }
          }
          GUILayout.EndVertical();
          GUILayout.EndHorizontal();
          break;
        }
        case (int)tabs.Teleport:
        {
          GUILayout.Box("Quick Teleports");
          GUILayout.BeginHorizontal();
          GUILayout.BeginVertical();
          // Each quick teleport calls NormalLoad with the current scene as the origin and a fixed
          // SceneName as the target.
          if (GUILayout.Button("Farm"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.FARM);
          }
          if (GUILayout.Button("Fountain Of Youth"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.fountainOfYouth);
          }
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          if (GUILayout.Button("Temple Entrance"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.Temple_Entrance);
          }
          if (GUILayout.Button("Campsite"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.Campsite);
          }
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          if (GUILayout.Button("Wilkwoods"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.Wilkwoods);
          }
          if (GUILayout.Button("The Ecotone"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.Ecotone);
          }
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          if (GUILayout.Button("Everdust"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.Everdust);
          }
          if (GUILayout.Button("Evercamp"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.Evercamp);
          }
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          if (GUILayout.Button("Frigid Tundra"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.FrigidTundra);
          }
          if (GUILayout.Button("Winter's Camp"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.Winters_Camp);
          }
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          if (GUILayout.Button("Ruined Kingdom"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.RuinedKingdom);
          }
          if (GUILayout.Button("The Campsite"))
          {
            GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, SceneName.TheCampsite);
          }
          GUILayout.EndVertical();
          GUILayout.EndHorizontal();
          GUILayout.Box("Custom Scene Teleport");
          GUILayout.BeginHorizontal();
          GUILayout.Label("Scene Name: ");
          m_scene_teleport_name = GUILayout.TextField(m_scene_teleport_name, 64);
          // Unlike the magnus box, this parse is case-sensitive and does not trim, so the text
          // must match a SceneName member exactly; Enum.TryParse also accepts numeric text here.
          if (GUILayout.Button("Teleport"))
          {
            SceneName scene;
            if(Enum.TryParse(m_scene_teleport_name, out scene))
            {
              GameManager.instance.NormalLoad(GameManager.instance.currentSceneName, scene);
            }
          }
          GUILayout.EndHorizontal();
          GUI.skin.label.alignment = TextAnchor.MiddleLeft;
          GUILayout.Label("<color=red>*WARNING: This can crash your game if you teleport to an incomplete scene or one that isn't meant to be accessed via this method.*</color>");
          GUI.skin.label.alignment = tmp_alignment;
          // Shows the current scene's enum name, which is the spelling the custom teleport box
          // expects.
          GUILayout.Label("Current Scene: " + GameManager.instance.currentSceneName.ToString());
          break;
        }
        case (int)tabs.Saving:
        {
          // Labels are centered for the slot captions and restored before the Backup Name label.
          // Toggle alignment is saved and put back around the two toggles.
          GUILayout.BeginHorizontal();
          GUI.skin.label.alignment = TextAnchor.MiddleCenter;
          TextAnchor toggle_alignment = GUI.skin.toggle.alignment;
          GUI.skin.toggle.alignment = TextAnchor.MiddleLeft;
          m_autosave_selected_slot = GUILayout.Toggle(m_autosave_selected_slot, "Autosave to last saved slot");
          // m_enable_saving has no config entry, so quick saving starts off on every launch and
          // must be enabled here before the buttons below work.
          m_enable_saving = GUILayout.Toggle(m_enable_saving, "Enable Quick Saving");
          GUI.skin.toggle.alignment = toggle_alignment;
          GUILayout.EndHorizontal();
          GUILayout.Box("Quick Save");
          GUILayout.BeginHorizontal();
          GUILayout.BeginVertical();
          GUILayout.Label("Slot 1");
          // GUI.enabled disables the Save button that follows unless quick saving is on, then is
          // set back to true so later controls stay usable.
          GUI.enabled = m_enable_saving;
          if (GUILayout.Button("Save"))
          {
            // Slot indexes 0 to 2 map to SaveFileSlot1.dat through SaveFileSlot3.dat in
            // slot_to_filename.
            save_file(0);
          }
          GUI.enabled = true;
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          GUILayout.Label("Slot 2");
          GUI.enabled = m_enable_saving;
          if (GUILayout.Button("Save"))
          {
            save_file(1);
          }
          GUI.enabled = true;
          GUILayout.EndVertical();
          GUILayout.BeginVertical();
          GUILayout.Label("Slot 3");
          GUI.enabled = m_enable_saving;
          if (GUILayout.Button("Save"))
          {
            save_file(2);
          }
          GUI.enabled = true;
          GUILayout.EndVertical();
          GUILayout.EndHorizontal();
          GUILayout.Box("Backup Current Game");
          GUI.skin.label.alignment = tmp_alignment;
          GUILayout.BeginHorizontal();
          GUILayout.Label("Backup Name: ");
          m_custom_slot_name = GUILayout.TextField(m_custom_slot_name);
          GUI.enabled = m_enable_saving;
          if (GUILayout.Button("Backup"))
          {
            // Backup uses the typed name as the file name exactly, with no extension added, and
            // always restores the previously selected save file afterwards.
            save_file(m_custom_slot_name);
          }
          GUI.enabled = true;
          GUILayout.EndHorizontal();
          break;
        }
      }
      GUILayout.EndVertical();
    }
    /// <summary>
    /// Player tab: time, run, EXP, life-skill EXP and taming scales in the same slider-or-text
    /// pattern as the Affinity tab, plus gold and pearl cheats when Show Cheats is on.
    /// </summary>
    internal void main_window_player_tab()
    {
      GUILayout.BeginHorizontal();
      GUILayout.BeginVertical();
      GUILayout.Box("Time Speed Scale: " + m_time_scale.ToString());
      if (m_use_sliders)
      {
        m_time_scale = GUILayout.HorizontalSlider(m_time_scale, MIN_TIME_SCALE, MAX_TIME_SCALE);
        m_time_scale_text = m_time_scale.ToString();
      }
      else
      {
        m_time_scale_text = GUILayout.TextField(m_time_scale_text);
      }
      GUILayout.Box("Run Speed Scale: " + m_run_scale.ToString());
      // GUI.changed is cleared before the run control so a slider drag can be detected. In text
      // mode it is cleared again after the text field, so typing alone does not touch the
      // multiplier before Set.
      GUI.changed = false;
      if (m_use_sliders)
      {
        m_run_scale = GUILayout.HorizontalSlider(m_run_scale, MIN_RUN_SCALE, MAX_RUN_SCALE);
        m_run_scale_text = m_run_scale.ToString();
      }
      else
      {
        m_run_scale_text = GUILayout.TextField(m_run_scale_text);
        GUI.changed = false;
      }
      if (GUI.changed)
      {
        // Unlike the other scales, run speed is also written to the player's movementMultiplier as
        // soon as it changes; this is how a drop back to 1.0 takes effect, since OnGUI only pushes
        // values above 1.
        GameManager.instance.player.Movement.movementMultiplier = m_run_scale;
      }
      GUILayout.Box("EXP Gain Scale: " + m_exp_scale.ToString());
      if (m_use_sliders)
      {
        m_exp_scale = GUILayout.HorizontalSlider(m_exp_scale, MIN_EXP_SCALE, MAX_EXP_SCALE);
        m_exp_scale_text = m_exp_scale.ToString();
      }
      else
      {
        m_exp_scale_text = GUILayout.TextField(m_exp_scale_text);
      }
      GUILayout.Box("Life Skill EXP Gain Scale: " + m_life_skill_exp_scale.ToString());
      if (m_use_sliders)
      {
        m_life_skill_exp_scale = GUILayout.HorizontalSlider(m_life_skill_exp_scale, MIN_LIFE_SKILL_EXP_SCALE, MAX_LIFE_SKILL_EXP_SCALE);
        m_life_skill_exp_scale_text = m_life_skill_exp_scale.ToString();
      }
      else
      {
        m_life_skill_exp_scale_text = GUILayout.TextField(m_life_skill_exp_scale_text);
      }
      GUILayout.Box("Taming Difficulty Scale: " + m_taming_difficulty_scale.ToString());
      if (m_use_sliders)
      {
        m_taming_difficulty_scale = GUILayout.HorizontalSlider(m_taming_difficulty_scale, MIN_TAMING_DIFFICULTY_SCALE, MAX_TAMING_DIFFICULTY_SCALE);
        m_taming_difficulty_scale_text = m_taming_difficulty_scale.ToString();
      }
      else
      {
        m_taming_difficulty_scale_text = GUILayout.TextField(m_taming_difficulty_scale_text);
      }
      GUILayout.EndVertical();
      GUILayout.BeginVertical();
      if (GUILayout.Button("Reset"))
      {
        m_time_scale = DEFAULT_TIME_SCALE;
        m_time_scale_text = m_time_scale.ToString();
      }
      if (!m_use_sliders && GUILayout.Button("Set"))
      {
        float new_time_scale = m_time_scale;
        if (float.TryParse(m_time_scale_text, out new_time_scale))
        {
          m_time_scale = Mathf.Clamp(new_time_scale, MIN_TIME_SCALE, MAX_TIME_SCALE);
          m_time_scale_text = m_time_scale.ToString();
        }
      }
      if (m_use_sliders) GUILayout.FlexibleSpace();
      // Cleared again so only a click on the run scale's Reset or Set below marks GUI.changed,
      // which Unity's buttons do when clicked; the check then writes the multiplier. A Set whose
      // text fails to parse still passes the check and writes the unchanged value.
      GUI.changed = false;
      if (GUILayout.Button("Reset"))
      {
        m_run_scale = DEFAULT_RUN_SCALE;
        m_run_scale_text = m_run_scale.ToString();
      }
      if (!m_use_sliders && GUILayout.Button("Set"))
      {
        float new_run_scale = m_run_scale;
        if (float.TryParse(m_run_scale_text, out new_run_scale))
        {
          m_run_scale = Mathf.Clamp(new_run_scale, MIN_RUN_SCALE, MAX_RUN_SCALE);
          m_run_scale_text = m_run_scale.ToString();
        }
      }
      if (GUI.changed)
      {
        GameManager.instance.player.Movement.movementMultiplier = m_run_scale;
      }
      if (m_use_sliders) GUILayout.FlexibleSpace();
      if (GUILayout.Button("Reset"))
      {
        m_exp_scale = DEFAULT_EXP_SCALE;
        m_exp_scale_text = m_exp_scale.ToString();
      }
      if (!m_use_sliders && GUILayout.Button("Set"))
      {
        float new_exp_scale = m_exp_scale;
        if (float.TryParse(m_exp_scale_text, out new_exp_scale))
        {
          m_exp_scale = Mathf.Clamp(new_exp_scale, MIN_EXP_SCALE, MAX_EXP_SCALE);
          m_exp_scale_text = m_exp_scale.ToString();
        }
      }
      if (m_use_sliders) GUILayout.FlexibleSpace();
      if (GUILayout.Button("Reset"))
      {
        m_life_skill_exp_scale = DEFAULT_LIFE_SKILL_EXP_SCALE;
        m_life_skill_exp_scale_text = m_life_skill_exp_scale.ToString();
      }
      if (!m_use_sliders && GUILayout.Button("Set"))
      {
        float new_life_skill_exp_scale = m_life_skill_exp_scale;
        if (float.TryParse(m_life_skill_exp_scale_text, out new_life_skill_exp_scale))
        {
          m_life_skill_exp_scale = Mathf.Clamp(new_life_skill_exp_scale, MIN_LIFE_SKILL_EXP_SCALE, MAX_LIFE_SKILL_EXP_SCALE);
          m_life_skill_exp_scale_text = m_life_skill_exp_scale.ToString();
        }
      }
      if (m_use_sliders) GUILayout.FlexibleSpace();
      if (GUILayout.Button("Reset"))
      {
        m_taming_difficulty_scale = DEFAULT_TAMING_DIFFICULTY_SCALE;
        m_taming_difficulty_scale_text = m_taming_difficulty_scale.ToString();
      }
      if (!m_use_sliders && GUILayout.Button("Set"))
      {
        float new_taming_difficulty_scale = m_taming_difficulty_scale;
        if (float.TryParse(m_taming_difficulty_scale_text, out new_taming_difficulty_scale))
        {
          m_taming_difficulty_scale = Mathf.Clamp(new_taming_difficulty_scale, MIN_TAMING_DIFFICULTY_SCALE, MAX_TAMING_DIFFICULTY_SCALE);
          m_taming_difficulty_scale_text = m_taming_difficulty_scale.ToString();
        }
      }
      if (m_use_sliders) GUILayout.FlexibleSpace();
      GUILayout.EndVertical();
      GUILayout.EndHorizontal();
      // Each Add button parses its box as an int and passes the result to AddFunds with the
      // matching currency; text that does not parse does nothing.
      if (m_show_cheats)
      {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.Label("Current Gold (" + CurrencyManager.instance.currentCurrency.ToString() + "): ");
        GUILayout.Label("Current Pearls (" + CurrencyManager.instance.currentPearl.ToString() + "): ");
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        m_add_current_gold = GUILayout.TextField(m_add_current_gold);
        m_add_current_pearls = GUILayout.TextField(m_add_current_pearls);
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        int new_funds = 0;
        if (GUILayout.Button("Add Gold"))
        {
          if (int.TryParse(m_add_current_gold, out new_funds))
          {
            CurrencyManager.instance.AddFunds(new_funds, CurrencyType.GOLD);
          }
        }
        new_funds = 0;
        if (GUILayout.Button("Add Pearls"))
        {
          if (int.TryParse(m_add_current_pearls, out new_funds))
          {
            CurrencyManager.instance.AddFunds(new_funds, CurrencyType.PEARL);
          }
        }
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
      }
    }
    /// <summary>
    /// Waters every tile of each farm whose FarmScene is FARM. Bare soiled tiles are only marked
    /// watered. A dry planted tile is marked watered and its daysWatered goes up by one, and on a
    /// farm that is not a water farm its daysToDie is set to 0. Planted tiles that are already
    /// watered are skipped, so a dry tile with daysWatered 2 becomes 3 on the first Rain click and
    /// stays 3 after the next.
    /// </summary>
    internal void water_farm_crops()
    {
      foreach (FarmManagerData farm in FarmManager.instance.farmData)
      {
        if (farm.FarmScene == SceneName.FARM)
        {
          for (int i = 0; i < farm.tileData.Count; ++i)
          {
            CurrentFarmVariable tile = farm.tileData[i];
            if (!tile.planted && tile.soiled)
            {
              tile.watered = true;
            }
            if (tile.planted && !tile.watered)
            {
              tile.watered = true;
              tile.daysWatered++;
              if (!farm.isWaterFarm)
              {
                tile.daysToDie = 0;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Maps a slot id to a save file name. Ids 0 to 2 give the standard slot names, 3 to 5 give
    /// custom names chosen by whether the session is single-player, and any other id falls back to
    /// the slot 1 name.
    /// </summary>
    internal string slot_to_filename(int id)
    {
      switch (id)
      {
        case 0:
          return "SaveFileSlot1.dat";
        case 1:
          return "SaveFileSlot2.dat";
        case 2:
          return "SaveFileSlot3.dat";
        case 3:
          if (!MainMenuStat.instance.isSinglePlayer)
          {
            return MULTIPLAYER_CUSTOM_SAVE0;
          }
          else
          {
            return SINGLEPLAYER_CUSTOM_SAVE0;
          }
        case 4:
          if (!MainMenuStat.instance.isSinglePlayer)
          {
            return MULTIPLAYER_CUSTOM_SAVE1;
          }
          else
          {
            return SINGLEPLAYER_CUSTOM_SAVE1;
          }
        case 5:
          if (!MainMenuStat.instance.isSinglePlayer)
          {
            return MULTIPLAYER_CUSTOM_SAVE2;
          }
          else
          {
            return SINGLEPLAYER_CUSTOM_SAVE2;
          }
        default:
          return "SaveFileSlot1.dat";
      }
    }

    /// <summary>
    /// Saves to a slot by pointing the selected save file at that slot's name and calling
    /// AutoSave(false). The autosave flag is forced on for the call and put back afterwards, so the
    /// user's setting is unchanged when this returns.
    /// </summary>
    internal void save_file(int id)
    {
      string filename = slot_to_filename(id);
      bool tmp_enable_autosave = m_enable_autosave;
      m_enable_autosave = true;
      string tmp_selected_save_file = MainMenuStat.instance.selectedSaveFile;
      MainMenuStat.instance.selectedSaveFile = filename;
      SaveManager.instance.AutoSave(false);
      // With Autosave to last saved slot off, the previous selection is put back and later
      // autosaves keep their old target. With it on, the selection stays on this slot; for
      // example, saving to slot 3 makes later autosaves write SaveFileSlot3.dat.
      if (!m_autosave_selected_slot)
      {
        MainMenuStat.instance.selectedSaveFile = tmp_selected_save_file;
      }
      m_enable_autosave = tmp_enable_autosave;
    }

    /// <summary>
    /// Same sequence for an arbitrary file name, except that the previous selected file is always
    /// restored, whatever m_autosave_selected_slot says.
    /// </summary>
    internal void save_file(string filename)
    {
      bool tmp_enable_autosave = m_enable_autosave;
      m_enable_autosave = true;
      string tmp_selected_save_file = MainMenuStat.instance.selectedSaveFile;
      MainMenuStat.instance.selectedSaveFile = filename;
      SaveManager.instance.AutoSave(false);
      MainMenuStat.instance.selectedSaveFile = tmp_selected_save_file;
      m_enable_autosave = tmp_enable_autosave;
    }

    /// <summary>
    /// Checks once per frame for F1 or the equals key and toggles the window only while a
    /// GameManager exists.
    /// </summary>
    internal void Update()
    {
      if (Input.GetKeyDown(KeyCode.F1) || Input.GetKeyDown(KeyCode.Equals))
      {
        if (GameManager.instance != null)
        {
          // The item lookup table is built on the first open rather than in Awake; later opens
          // find it non-empty and reuse it.
          if(m_item_db.Count == 0)
          {
            foreach(string key in ItemDatabase.DB.Keys)
            {
              m_item_db.Add(key.ToLower(), key);
            }
          }
          m_show_ui = !m_show_ui;
          // The day and year boxes are reset to the current date on every toggle, so they start
          // from the game's values and not from earlier typing.
          m_day = TimeManager.Instance.NumberOfDay.ToString();
          m_year = TimeManager.Instance.NumberOfYear.ToString();
          // Character input is managed here only when Enable Character Input in UI is off: opening
          // the window disables it, and closing calls WaitBeforeEnablingControl.
          if (!m_enable_charinput)
          {
            if (m_show_ui)
            {
              MainUI.instance.DisableCharacterInput();
            }
            else
            {
              MainUI.instance.WaitBeforeEnablingControl();
            }
          }
        }
      }
    }
    /// <summary>
    /// Passes 0 to SetDamagable when enabling and 1 when disabling. OnGUI calls it with true on
    /// every pass while god mode is on, and the header toggle calls it with the new state when the
    /// toggle changes.
    /// </summary>
    internal void set_god_mode(bool enable)
    {
      if (enable)
      {
        GameManager.instance.player.dmgEvent.SetDamagable(0);
      }
      else
      {
        GameManager.instance.player.dmgEvent.SetDamagable(1);
      }
    }
  }
}
