/*
 * Harmony patches that change game values by the settings on relegend_utils.singleton. They cover
 * the clock, player and life-skill experience, autosave, taming difficulty, special monster spawn
 * chances, NPC affection and magnus affinity. Prefixes rewrite ref arguments or private fields and
 * return true so the original method still runs; returning false skips the original. Transpilers
 * insert calls to the scaling helpers into the original IL. Every patch reads the settings each
 * time it runs, so changed settings apply from the next call.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using System;
using System.Threading;

namespace allezo
{
    /// <summary>
    /// Holds every patch as a static method; m_timer is the only state kept between calls.
    /// </summary>
    class hook
    {
        // TimeManager.cs
        // private void UpdateTimeThread() : HarmonyPrefix
        internal static float m_timer;
        /// <summary>
        /// Replaces the game's clock thread body. The loop runs until stopThread is set, and each
        /// wake moves currentDate by at most one minute.
        /// </summary>
        [HarmonyPrefix]
        [HarmonyPatch(typeof(TimeManager), "UpdateTimeThread")]
        static bool UpdateTimeThreadPreFix(ref TimeManager __instance, ref bool ___stopThread, ref bool ___pauseTime, ref bool ___questPauseTime, ref DateTime ___currentDate)
        {
            while (!___stopThread)
            {
                // Above scale 1, speed comes from shorter sleeps; for example, scale 4 gives
                // 1000/4 = 250 ms per minute. At scale 1 or below, the thread sleeps a full 1000
                // ms.
                Thread.Sleep(relegend_utils.singleton.m_time_scale <= 1f ? 1000 : (int)Mathf.Round(1000 / relegend_utils.singleton.m_time_scale));
                bool timeTick = false;
                if (!___pauseTime && !___questPauseTime)
                {
                    // stopThread is checked again because it may have been set during the sleep.
                    if (___stopThread)
                    {
                        break;
                    }
                    if (__instance.isSingleOrHost && !GameManager.instance.cutSceneTriggered && !TimeManager.PauseTime)
                    {
                        // At scale 1 or more, each wake adds one minute, or subtracts one when
                        // m_reverse_time is set.
                        if (relegend_utils.singleton.m_time_scale >= 1)
                        {
                            ___currentDate = ___currentDate.AddMinutes(relegend_utils.singleton.m_reverse_time ? -1 : 1); // -- can be 1 min by default :( --
                            timeTick = true;
                        }
                        else if (relegend_utils.singleton.m_time_scale < 1 && relegend_utils.singleton.m_time_scale > 0.001f)
                        {
                            // Below scale 1, fractions of a minute build up in m_timer, negatively
                            // when time is reversed. Scales at or below 0.001 never move the
                            // clock.
                            m_timer += relegend_utils.singleton.m_time_scale * (relegend_utils.singleton.m_reverse_time ? -1 : 1);
                            // The test is strictly greater than 1. At scale 0.25, m_timer reaches
                            // exactly 1.0 on the fourth wake, so the first minute passes on the
                            // fifth wake at 1.25. The 0.25 left over then makes a minute pass on
                            // every fourth wake after that.
                            if (Math.Abs(m_timer) > 1f)
                            {
                                ___currentDate = ___currentDate.AddMinutes(relegend_utils.singleton.m_reverse_time ? -1 : 1);
                                // Only one signed unit is removed, so the leftover fraction
                                // carries into the next minute.
                                m_timer -= relegend_utils.singleton.m_reverse_time ? -1 : 1;
                                timeTick = true;
                            }
                        }
                    }
                    // -- Multi ignores quest pause time so has to be done here --
                    if (MainMenuStat.instance.IsMultiplayerReady && __instance.NetworkTime != null)
                    {
                        // This runs on every unpaused wake, whether or not the local clock moved.
                        __instance.NetworkTime.UpdateTimeThreadNetwork();
                    }
                    if (timeTick)
                    {
                        // IsTimeTick is raised only on wakes where currentDate actually changed.
                        __instance.IsTimeTick = true;
                    }
                }
            }
            // False stops the original UpdateTimeThread from running, since this prefix has
            // already run the whole loop.
            return false;
        }

        // StatPlayer.cs
        // public void GainExpAction(int expAmount) : HarmonyPrefix
        [HarmonyPrefix]
        [HarmonyPatch(typeof(StatPlayer), "GainExpAction")]
        static bool GainExpActionPrefix(ref int expAmount)
        {
            // The scaled experience is rounded to the nearest integer; for example, 20 at scale
            // 1.5 gives 30.
            expAmount = (int)Mathf.Round(expAmount * relegend_utils.singleton.m_exp_scale);
            return true;
        }

        // SkillManager.cs
        // public void IncreaseExp(LifeSkill _skill, float _multi) : HarmonyPrefix
        [HarmonyPrefix]
        [HarmonyPatch(typeof(SkillManager), "IncreaseExp")]
        static bool IncreaseExpPrefix(ref LifeSkill _skill, ref float _multi)
        {
            // The skill's multiplier is multiplied, so the scale combines with any multiplier the
            // caller already passed.
            _multi = _multi * relegend_utils.singleton.m_life_skill_exp_scale;
            return true;
        }

        // SaveManager.cs
        // public void AutoSave() : HarmonyPrefix
        [HarmonyPrefix]
        [HarmonyPatch(typeof(SaveManager), "AutoSave")]
        static bool AutoSavePrefix()
        {
            // Returning false skips the game's autosave entirely.
            if (relegend_utils.singleton.m_enable_autosave)
                return true;
            else
                return false;
        }

        // UI_Taming.cs
        // private void DifficultyDetermine() : HarmonyPostfix
        [HarmonyPostfix]
        [HarmonyPatch(typeof(UI_Taming), "DifficultyDetermine")]
        static void DifficultyDeterminePostFix(ref float ___initialGoalValue, ref float ___magnusLevelAdjustedValue)
        {
            // As a postfix, this scales both goal values after the original has computed them.
            ___initialGoalValue = ___initialGoalValue * relegend_utils.singleton.m_taming_difficulty_scale;
            ___magnusLevelAdjustedValue = ___magnusLevelAdjustedValue * relegend_utils.singleton.m_taming_difficulty_scale;
        }

        // MonsterSpawning.cs
        // private void InitializeMonster(string sceneID, int sceneIndex) : HarmonyPrefix
        [HarmonyPrefix]
        [HarmonyPatch(typeof(MonsterSpawning), "InitializeMonster")]
        static bool InitializeMonsterPrefix(string sceneID, int sceneIndex, ref float ___chanceToSpawnShadow, ref float ___chanceToSpawnCelestial)
        {
            ___chanceToSpawnShadow = ___chanceToSpawnShadow * relegend_utils.singleton.m_special_magnus_scale;
            // Celestial chance is set to one sixth of the already scaled shadow chance, and the
            // field's earlier value is discarded. For example, shadow 0.06 at scale 2 becomes
            // 0.12, and celestial becomes 0.02.
            ___chanceToSpawnCelestial = ___chanceToSpawnShadow * 0.16666667f; // static value
            return true;
        }



        // NPCAffection.cs
        // public void AddAffectionValue(int _amount) : HarmonyPrefix
        [HarmonyPrefix]
        [HarmonyPatch(typeof(NPCAffection), "AddAffectionValue")]
        public static bool AddAffectionValuePrefix(ref int _amount)
        {
            // Affection changes are scaled and rounded, including negative amounts.
            _amount = (int)Mathf.Round(_amount * relegend_utils.singleton.m_npc_affinity_scale);
            return true;
        }


        // NPCAffection.cs
        // public void AddAffectionFromGift(int _sentimentValue = 0, int _loveValue = 0) : HarmonyTranspiler
        public static int NPCAffinityScale(int affinity)
        {
            // This is called from inserted IL. It takes the int on top of the evaluation stack and
            // leaves the scaled, rounded value in its place.
            return (int)Mathf.Round(affinity * relegend_utils.singleton.m_npc_affinity_scale);
        }

        [HarmonyTranspiler]
        [HarmonyPatch(typeof(NPCAffection), "AddAffectionFromGift")]
        public static IEnumerable<CodeInstruction> AddAffectionFromGiftTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            var patchMethod = AccessTools.Method(typeof(hook), nameof(NPCAffinityScale));

            var codes = instructions.ToList();
            for (var i = 0; i < codes.Count; i++)
            {
                // Before every Add or Sub in the method, a call is inserted that scales the value
                // on top of the stack. That value is the right-hand operand of the Add or Sub.
                if (codes[i].opcode == System.Reflection.Emit.OpCodes.Add || codes[i].opcode == System.Reflection.Emit.OpCodes.Sub)
                {
                    codes.Insert(i, new CodeInstruction(System.Reflection.Emit.OpCodes.Call, patchMethod));
                    // The extra increment steps past the Add or Sub that has just been pushed
                    // forward. Without it, the same instruction would match again on the next
                    // pass.
                    i++;
                }
            }

            return codes.AsEnumerable();
        }



        // NPCChatManager.cs
        // public string GetDialogue() : HarmonyTranspiler
        [HarmonyTranspiler]
        [HarmonyPatch(typeof(NPCChatManager), "GetDialogue")]
        public static IEnumerable<CodeInstruction> GetDialogueTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            // This works the same way as the gift transpiler, but matches Add instructions only.
            var patchMethod = AccessTools.Method(typeof(hook), nameof(NPCAffinityScale));

            var codes = instructions.ToList();
            for (var i = 0; i < codes.Count; i++)
            {
                if (codes[i].opcode == System.Reflection.Emit.OpCodes.Add)
                {
                    codes.Insert(i, new CodeInstruction(System.Reflection.Emit.OpCodes.Call, patchMethod));
                    i++;
                }
            }

            return codes.AsEnumerable();
        }


        
        // BarnDataController.cs
        // public void FeedMagnus(int itemID)
        public static int FeedMagnusAffinityScale(int affinity)
        {
            // This scales the affinity gained from feeding by m_magnus_affinity_scale, rounded.
            return (int)Mathf.Round(affinity * relegend_utils.singleton.m_magnus_affinity_scale);
        }

        [HarmonyTranspiler]
        [HarmonyPatch(typeof(BarnDataController), "FeedMagnus")]
        public static IEnumerable<CodeInstruction> FeedMagnusTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            // The matching is by exact MethodInfo, so only calls to CheckAffectionGainFromFood are
            // affected.
            var affectionMethod = AccessTools.Method(typeof(IntimacyConfigSo), nameof(IntimacyConfigSo.CheckAffectionGainFromFood));
            var patchMethod = AccessTools.Method(typeof(hook), nameof(FeedMagnusAffinityScale));

            var codes = instructions.ToList();
            for (var i = 0; i < codes.Count; i++)
            {
                // The scaling call is inserted right after the matching call, so it rescales that
                // call's return value. The next pass then sees the inserted Call, which is not
                // Callvirt, so no extra increment is needed.
                if (codes[i].opcode == System.Reflection.Emit.OpCodes.Callvirt && (System.Reflection.MethodInfo)codes[i].operand == affectionMethod)
                {
                    codes.Insert(i + 1, new CodeInstruction(System.Reflection.Emit.OpCodes.Call, patchMethod));
                }
            }

            return codes.AsEnumerable();
        }

        /// <summary>
        /// Each getter postfix below returns its affinity argument times m_magnus_affinity_scale,
        /// rounded; for example, 10 at scale 1.5 gives 15.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPatch(typeof(IntimacyConfigSo), nameof(IntimacyConfigSo.FullToFullIXP), MethodType.Getter)]
        public static int FullToFullIXPPostfix(int affinity)
        {
            return (int)Mathf.Round(affinity * relegend_utils.singleton.m_magnus_affinity_scale);
        }

        [HarmonyPostfix]
        [HarmonyPatch(typeof(IntimacyConfigSo), nameof(IntimacyConfigSo.HungryToFullIXP), MethodType.Getter)]
        public static int HungryToFullIXPPostfix(int affinity)
        {
            return (int)Mathf.Round(affinity * relegend_utils.singleton.m_magnus_affinity_scale);
        }

        [HarmonyPostfix]
        [HarmonyPatch(typeof(IntimacyConfigSo), nameof(IntimacyConfigSo.StarveToFullIXP), MethodType.Getter)]
        public static int StarveToFullIXPPostfix(int affinity)
        {
            return (int)Mathf.Round(affinity * relegend_utils.singleton.m_magnus_affinity_scale);
        }

        /// <summary>
        /// This applies the same scaling to BrushIntimacy.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPatch(typeof(IntimacyConfigSo), nameof(IntimacyConfigSo.BrushIntimacy), MethodType.Getter)]
        public static int BrushIntimacyPostfix(int affinity)
        {
            return (int)Mathf.Round(affinity * relegend_utils.singleton.m_magnus_affinity_scale);
        }

        /// <summary>
        /// This applies the same scaling to TalkIntimacy.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPatch(typeof(IntimacyConfigSo), nameof(IntimacyConfigSo.TalkIntimacy), MethodType.Getter)]
        public static int TalkIntimacyPostfix(int affinity)
        {
            return (int)Mathf.Round(affinity * relegend_utils.singleton.m_magnus_affinity_scale);
        }
    }
}
