/*
 * Mission logic that keeps the PlayerStatusVM text fields filled with the main agent's health,
 * mount health, shield hit points and, when RBM posture is active, posture. When health rises it
 * also puts a short "+N" note in PlayerDamageVM. Both view models are made in AfterStart. Each
 * tick reads Agent.Main and writes formatted "current/max" strings, throttled by
 * updateHealthDisplay. The bar hides while there is no main agent.
 */
using HarmonyLib;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Core.ImageIdentifiers;
using TaleWorlds.Engine;
using TaleWorlds.Engine.GauntletUI;
using TaleWorlds.GauntletUI.Data;
using TaleWorlds.Library;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.View;
using TaleWorlds.MountAndBlade.View.MissionViews;
using TaleWorlds.MountAndBlade.View.MissionViews.Order;
using TaleWorlds.MountAndBlade.ViewModelCollection.KillFeed;
using TaleWorlds.ObjectSystem;
using TaleWorlds.ScreenSystem;
using static TaleWorlds.MountAndBlade.Agent;

namespace ExpandCombatUI
{
    internal class PlayerStatuLogic : MissionLogic
    {

        public PlayerStatusVM hvm;
        public PlayerDamageVM dvm;

        /// <summary>
        /// Both view models attach to the top screen as they are built, so this relies on the
        /// mission screen being on top once the mission starts. OnMissionTick uses them with no
        /// null check.
        /// </summary>
        public override void AfterStart()
        {
            dvm = new PlayerDamageVM();
            hvm = new PlayerStatusVM(); 
        }

        public override void OnDeploymentFinished()
        {
            base.OnDeploymentFinished();
        }
        /// <summary>
        /// lastHealth and lastAgent hold the previous reading, which lets a health change be told
        /// apart from a switch to a new main agent. A new agent takes the else branch, which only
        /// clears the note.
        /// </summary>
        MissionTime updateHealthDisplay;
        float lastHealth;
        Agent lastAgent;
        public override void OnMissionTick(float dt)
        {
            try
            {
                Agent agent = Agent.Main;
                if (agent != null)
                {
                    // Figures refresh only after the timer passes. A gain holds its text for 1
                    // second and a steady value waits 0.5 seconds, as does a new main agent's first
                    // reading. A drop sets no timer, so the next tick refreshes again.
                    if (updateHealthDisplay.IsPast)
                    {
                        hvm.ShowBar = true;
                        // Example: health going from 80 to 95 on the same agent gives a diff of
                        // 15, so the text "+15" is held for 1 second. Going from 95 to 70 gives
                        // -25, which leaves the text as it was.
                        if (agent.Health != lastHealth && agent == lastAgent)
                        {
                            float diff = agent.Health - lastHealth;
                            if (diff > 0)
                            {
                                dvm.PlayerDamageText = (diff > 0 ? "+" : "") + diff.ToString();
                                updateHealthDisplay = MissionTime.SecondsFromNow(1);
                            }
                        }
                        else
                        {
                            dvm.PlayerDamageText = "";
                            updateHealthDisplay = MissionTime.SecondsFromNow(0.5f);
                        }
                        lastHealth = agent.Health;
                        lastAgent = agent;

                        // Casting to int drops the fraction, so a health of 57.8 out of 100 shows
                        // as "57/100".
                        hvm.PlayerHealthText = ((int)agent.Health).ToString() + "/" + ((int)agent.HealthLimit).ToString();
                        if (agent.HasMount)
                        {
                            hvm.PlayerMountHealth = ((int)agent.MountAgent.Health).ToString() + "/" + ((int)agent.MountAgent.HealthLimit).ToString();
                        }
                        else
                        {
                            hvm.PlayerMountHealth = "";
                        }

                        MissionWeapon offhandWeapon = agent.WieldedOffhandWeapon;
                        if (!offhandWeapon.IsEmpty && offhandWeapon.IsShield())
                        {
                            hvm.PlayerShieldHealth = offhandWeapon.HitPoints.ToString() + "/" + offhandWeapon.ModifiedMaxHitPoints.ToString();
                        }
                        else
                        {
                            hvm.PlayerShieldHealth = "";
                        }

                        // getAgentPosture returns X = -1 when it has no entry for the agent, and
                        // that empties the text.
                        if (RBMPatch.IsRBM && RBMPatch.postureEnabled)
                        {
                            var point = RBMPatch.getAgentPosture(agent);
                            if (point.X >= 0)
                            {
                                hvm.PlayerPostureText = point.X.ToString() + "/" + point.Y.ToString();
                            }
                            else
                            {
                                hvm.PlayerPostureText = "";
                            }
                        }
                    }
                }
                else
                {
                    // Resetting to zero makes the timer already past, so the first tick that has a
                    // main agent again refreshes at once.
                    updateHealthDisplay = MissionTime.Zero;
                    hvm.ShowBar = false;
                }
            }
            catch (System.Exception ex)
            {
                SubModule.LogError(ex, typeof(PlayerStatuLogic));
            }
            base.OnMissionTick(dt);
        }
    }
}
