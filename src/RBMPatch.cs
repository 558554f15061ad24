/*
 * Detects whether the RBM mod's assemblies are loaded and uses reflection alone to read its config
 * and per-agent posture data, so no compile-time reference to RBM is needed. init sets IsRBM and
 * postureEnabled. When RBM has both posture and its GUI on, init also adds Harmony prefixes to two
 * getters on RBM's posture view model, which suppresses RBM's own enemy status and name. Both
 * status logics then call getAgentPosture to read an agent's current and maximum posture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.InputSystem;
using TaleWorlds.Core;
using TaleWorlds.MountAndBlade;
using TaleWorlds.Engine;
using TaleWorlds.CampaignSystem;
using System.Reflection;
using HarmonyLib;
using TaleWorlds.Library;
using TaleWorlds.Localization;
using TaleWorlds.ScreenSystem;
using TaleWorlds.TwoDimension.Standalone.Native.Windows;


namespace ExpandCombatUI
{
    public class RBMPatch
    {
        public static Assembly RBMAIAssembly = null;
        public static Assembly RBMConfigAssembly = null;
        public static Type rbmConfigType = null;

        public static bool IsRBM = false;
        public static bool postureEnabled = false;
        static bool PatchesApplied = false;
        static IDictionary agentPostures_values = null;
        static private FieldInfo postureFI = null;
        static private FieldInfo maxPostureFI = null;

        /// <summary>
        /// Scans every loaded assembly and stops once both names are found. IsRBM depends only on
        /// RBMAI, so if RBMConfig is absent, the GetType call on the null assembly throws, the
        /// exception is logged, and postureEnabled stays false.
        /// </summary>
        public static void init()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                if (assembly.GetName().Name == "RBMAI")
                {
                    RBMAIAssembly = assembly;
                    IsRBM = true;
                }
                if (assembly.GetName().Name == "RBMConfig")
                {
                    RBMConfigAssembly = assembly;
                }
                if (RBMAIAssembly != null && RBMConfigAssembly != null)
                    break;
            }
            if (!IsRBM) return;
            try
            {
                rbmConfigType = RBMConfigAssembly.GetType("RBMConfig.RBMConfig", false);
                if (rbmConfigType == null)
                    return;
                bool tmppostureEnabled = false;
                FieldInfo postureEnabledField = rbmConfigType.GetField("postureEnabled");
                if (postureEnabledField != null) tmppostureEnabled = (bool)postureEnabledField.GetValue(null);

                bool tmppostureGUIEnabled = false;
                FieldInfo postureGUIEnabledField = rbmConfigType.GetField("postureGUIEnabled");
                if (postureGUIEnabledField != null) tmppostureGUIEnabled = (bool)postureGUIEnabledField.GetValue(null);

                // Uses the non-short-circuit & of the two flags, so posture counts as enabled only
                // when both are on. A field that is missing counts as off.
                postureEnabled = tmppostureEnabled & tmppostureGUIEnabled;
                if (postureEnabled)
                {
                    // PatchesApplied keeps repeated calls from patching twice. It is set even when
                    // the type or the getters were not found, so those lookups are never retried.
                    if (!PatchesApplied)
                    {
                        Harmony harmony = new Harmony("ExpandCombatUI_RBMPatch");
                        Type PostureVisualVMType = RBMAIAssembly.GetType("RBMAI.PostureVisualVM", false);
                        if (PostureVisualVMType != null)
                        {
                            MethodInfo ShowEnemyStatus = PostureVisualVMType.GetMethod("get_ShowEnemyStatus");
                            if (ShowEnemyStatus != null)
                            {
                                harmony.Patch(ShowEnemyStatus, new HarmonyMethod(typeof(RBMPatch).GetMethod("PostureVisualVMShowEnemyStatusPatch")));
                            }
                            MethodInfo EnemyName = PostureVisualVMType.GetMethod("get_EnemyName");
                            if (EnemyName != null)
                            {
                                harmony.Patch(EnemyName, new HarmonyMethod(typeof(RBMPatch).GetMethod("PostureVisualVMShowEnemyNamePatch")));
                            }
                        }
                        PatchesApplied = true;
                    }
                }
            }
            catch (Exception ex)
            {
                SubModule.LogError(ex, typeof(RBMPatch));
            }
        }
        /// <summary>
        /// Harmony prefix: returning false skips the original getter and makes __result its return
        /// value. Here that value is false, so RBM's enemy status is not shown.
        /// </summary>
        public static bool PostureVisualVMShowEnemyStatusPatch(ref bool __result)
        {
            if (IsRBM)
            {
                __result = false;
                return false;
            }
            return true;
        }

        public static bool PostureVisualVMShowEnemyNamePatch(ref string __result)
        {
            if (IsRBM)
            {
                __result = "";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns posture in X and maximum posture in Y. The reflection handles are looked up once
        /// and cached in statics. When the agent has no entry, or on any error, it returns (-1,
        /// 100), and callers treat X &lt; 0 as meaning no posture.
        /// </summary>
        public static Point getAgentPosture(Agent agent)
        {
            try
            {
                if (agentPostures_values == null)
                {
                    Type AgentPostures = RBMAIAssembly.GetType("RBMAI.AgentPostures");
                    FieldInfo valueFi = AgentPostures.GetField("values");
                    agentPostures_values = valueFi.GetValue(null) as IDictionary;

                    Type Posture = RBMAIAssembly.GetType("RBMAI.Posture");
                    postureFI = Posture.GetField("posture");
                    maxPostureFI = Posture.GetField("maxPosture");
                }
                if (agentPostures_values != null && agentPostures_values.Contains(agent))
                {
                    var item = agentPostures_values[agent];
                    // If the stored values are floating point, Convert.ToInt32 rounds instead of
                    // truncating, with halves going to even: 42.5 gives 42 and 43.5 gives 44.
                    return new Point { X = Convert.ToInt32(postureFI.GetValue(item)), Y = Convert.ToInt32(maxPostureFI.GetValue(item)) };
                }
            }
            catch (Exception ex)
            {
                SubModule.LogError(ex, typeof(RBMPatch));
            }
            return new Point(-1, 100);
        }
    }
}
