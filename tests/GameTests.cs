/*
 * Checks that the plug-in's scaling settings reach the game. Each test loads a game, opens the
 * panel with F1, moves a slider or clicks a toggle, then calls the game's own methods and compares
 * the results with the expected scaled numbers. Two tests also run a transpiler directly on
 * hand-built instruction lists to count the scaling calls it inserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Threading;
using HarmonyLib;
using Xunit;

namespace tests
{
  public class GameTests : PluginTest
  {
    static DateTime Clock => TimeManager.Instance.Clock;

    // Runs one of the plug-in's transpilers over the given instructions and counts the scaling calls placed.
    static int ScalingCalls(string transpiler, params CodeInstruction[] codes) =>
      ((IEnumerable<CodeInstruction>)AccessTools.Method("allezo.hook:" + transpiler).Invoke(null, new object[] { codes })).Count(code => code.opcode == OpCodes.Call);

    static CodeInstruction[] Codes(params OpCode[] opcodes) => opcodes.Select(opcode => new CodeInstruction(opcode)).ToArray();

    [Fact]
    public void Clock_follows_time_speed_reverse_time_and_standstill()
    {
      Start();
      Press();
      Slide(2, 20.0f);
      DateTime start = Clock;
      // No Frame runs during the sleeps, so each reading shows the clock moving with real time at
      // the chosen speed: 1.5 s at speed 20 must advance it at least five minutes.
      Thread.Sleep(1500);
      Assert.True(Clock >= start.AddMinutes(5));
      Click("Show Cheats");
      Click("Reverse Time");
      start = Clock;
      Thread.Sleep(500);
      Assert.True(Clock < start);
      Slide(2, 0.0f);
      Thread.Sleep(100);
      start = Clock;
      Thread.Sleep(1200);
      Assert.Equal(start, Clock);
    }

    [Fact]
    public void Exp_and_life_skill_exp_are_scaled()
    {
      Start();
      Press();
      // Slider 4 at 2.5 turns a gain of 10 exp into 25.
      Slide(4, 2.5f);
      Slide(5, 3.0f);
      StatPlayer.instance.GainExpAction(10);
      Assert.Equal(25, StatPlayer.instance.exp);
      // Halves round to even: 1 at 2.5 gives 2.
      StatPlayer.instance.GainExpAction(1);
      Assert.Equal(27, StatPlayer.instance.exp);
      SkillManager.instance.IncreaseExp(LifeSkill.Mining, 1.0f);
      // Slider 5 at 3.0 turns a gain of 1.0 into three times SkillManager.BaseExp.
      Assert.Equal(3 * SkillManager.BaseExp, SkillManager.instance.skillExp[LifeSkill.Mining]);
    }

    [Fact]
    public void Taming_goals_are_scaled()
    {
      Start();
      Press();
      Slide(6, 0.5f);
      CallPrivate(UI_Taming.instance, "DifficultyDetermine");
      // At 0.5 the goals come out as 50 and 75, and at 0 both drop to 0, so the slider multiplies
      // them.
      Assert.Equal((50.0f, 75.0f), (UI_Taming.instance.InitialGoalValue, UI_Taming.instance.MagnusLevelAdjustedValue));
      Slide(6, 0.0f);
      CallPrivate(UI_Taming.instance, "DifficultyDetermine");
      Assert.Equal((0.0f, 0.0f), (UI_Taming.instance.InitialGoalValue, UI_Taming.instance.MagnusLevelAdjustedValue));
    }

    [Fact]
    public void Magnus_affinity_from_feeding_brushing_and_talking_is_scaled_once()
    {
      Start();
      Press();
      Click("Affinity");
      Slide(2, 2.0f);
      BarnDataController barn = BarnDataController.instance;
      barn.FeedMagnus(ItemDatabase.DB["Magnus_Treat"]);
      // The expected total is the summed gains times the slider value 2: feeding adds 20 + 4,
      // brushing 6 and talking 3.
      Assert.Equal(2 * (20 + 4), barn.intimacy);
      barn.BrushMagnus();
      barn.TalkToMagnus();
      Assert.Equal(2 * (20 + 4 + 6 + 3), barn.intimacy);
      Slide(2, 0.0f);
      barn.FeedMagnus(ItemDatabase.DB["Magnus_Treat"]);
      barn.BrushMagnus();
      barn.TalkToMagnus();
      Assert.Equal(2 * (20 + 4 + 6 + 3), barn.intimacy);
      CodeInstruction food = new CodeInstruction(OpCodes.Callvirt, AccessTools.Method(typeof(IntimacyConfigSo), nameof(IntimacyConfigSo.CheckAffectionGainFromFood)));
      // The input holds only callvirt instructions, so every counted call was inserted by the
      // transpiler, one per food lookup.
      Assert.Equal(3, ScalingCalls("FeedMagnusTranspiler", food, food.Clone(), food.Clone()));
    }

    [Fact]
    public void Villager_affinity_from_every_gain_is_scaled_once()
    {
      Start();
      Press();
      Click("Affinity");
      Slide(3, 3.0f);
      NPCAffection.instance.AddAffectionValue(5);
      NPCAffection.instance.AddAffectionFromGift(1, 2);
      NPCChatManager.instance.GetDialogue();
      // Three times 5 from the direct gain, 1 + 2 from the gift and 10 from dialogue.
      Assert.Equal(3 * (5 + 1 + 2 + 10), NPCAffection.instance.affection);
      Slide(3, 0.0f);
      NPCAffection.instance.AddAffectionValue(5);
      NPCAffection.instance.AddAffectionFromGift(1, 2);
      NPCChatManager.instance.GetDialogue();
      Assert.Equal(3 * (5 + 1 + 2 + 10), NPCAffection.instance.affection);
      // These lists hold no call, so both counts of 3 are calls the transpilers inserted.
      Assert.Equal(3, ScalingCalls("AddAffectionFromGiftTranspiler", Codes(OpCodes.Add, OpCodes.Sub, OpCodes.Add, OpCodes.Ret)));
      Assert.Equal(3, ScalingCalls("GetDialogueTranspiler", Codes(OpCodes.Add, OpCodes.Add, OpCodes.Add, OpCodes.Ret)));
    }

    [Fact]
    public void Special_magnus_scale_sets_the_chance_of_each_new_scene()
    {
      Start();
      Press();
      Click("Show Cheats");
      Click("Spawn");
      Slide(2, 1667.0f);
      GameManager.instance.NormalLoad(SceneName.FARM, SceneName.Wilkwoods);
      MonsterSpawning spawning = MonsterSpawning.instance;
      // At this value every rolled monster is shadow or celestial; at 0 none are after the next
      // load.
      Assert.Equal(spawning.monstersRolled, spawning.shadowRolled + spawning.celestialRolled);
      Slide(2, 0.0f);
      GameManager.instance.NormalLoad(SceneName.Wilkwoods, SceneName.FARM);
      Assert.Equal(0, MonsterSpawning.instance.shadowRolled + MonsterSpawning.instance.celestialRolled);
    }

    [Fact]
    public void Game_autosave_follows_enable_autosave()
    {
      Start();
      Press();
      Click("Enable Autosave");
      SaveManager.instance.AutoSave(true);
      // The test folder starts empty, so a missing Saves folder shows the autosave was skipped
      // once the first click turned it off.
      Assert.False(Directory.Exists("Saves"));
      Click("Enable Autosave");
      SaveManager.instance.AutoSave(true);
      Assert.True(File.Exists("Saves/SaveFileSlot1.dat"));
    }
  }
}
