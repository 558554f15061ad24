/*
 * Builds a battle HUD's data for the player's mission: it creates view models at mission start,
 * then on each tick refreshes a two-side troop summary string and the main agent's health, mount
 * and shield readouts. The troop summary is rebuilt only when the mission's agent count changes.
 * Alive counts are recounted on every rebuild, while routed, unconscious and killed agents pile up
 * in per-side lists that persist across rebuilds. Health readouts refresh on a timer, and a rise
 * in health is shown as a "+N" text for about a second. Any exception in a tick is logged and
 * swallowed.
 */
using Helpers;
using MCM.Abstractions.Base.Global;
using System;
using System.Collections.Generic;
using ExpandCombatUI.widgets;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Engine.GauntletUI;
using TaleWorlds.Engine;
using TaleWorlds.InputSystem;
using TaleWorlds.Library;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.View.MissionViews;
using TaleWorlds.MountAndBlade.View.Screens;
using TaleWorlds.ScreenSystem;

namespace ExpandCombatUI
{
    internal class HealthDisplay : MissionLogic
    {
        public PlayerStatusVM hvm;
        public PlayerDamageVM dvm;
        public BattleInfoDisplayVM battleInfoDisplayVM;
        /// <summary>
        /// Mission time after which the health readouts may refresh again; while it is still in the
        /// future the tick leaves all health text unchanged.
        /// </summary>
        private MissionTime updateHealthDisplay;
        /// <summary>
        /// Health and agent from the previous refresh, compared against the current main agent to
        /// detect healing.
        /// </summary>
        private float lastHealth;
        private Agent lastAgent;

        public override void AfterStart()
        {
            this.dvm = new PlayerDamageVM { };
            this.hvm = new PlayerStatusVM();

            this.battleInfoDisplayVM = new BattleInfoDisplayVM();

            AttackerTeamCountArr[AgentState.Routed] = new List<Agent>();
            AttackerTeamCountArr[AgentState.Unconscious] = new List<Agent>();
            AttackerTeamCountArr[AgentState.Killed] = new List<Agent>();

            DefenderTeamCountArr[AgentState.Routed] = new List<Agent>();
            DefenderTeamCountArr[AgentState.Unconscious] = new List<Agent>();
            DefenderTeamCountArr[AgentState.Killed] = new List<Agent>();
        }

        public override void OnDeploymentFinished()
        {
            base.OnDeploymentFinished();
        }


        /// <summary>
        /// Keyed by Routed, Unconscious and Killed, whose lists AfterStart creates;
        /// getTroopBattleInfo indexes these keys directly, so AfterStart must run before it.
        /// </summary>
        private Dictionary<AgentState, List<Agent>> AttackerTeamCountArr = new Dictionary<AgentState, List<Agent>>();
        private Dictionary<AgentState, List<Agent>> DefenderTeamCountArr = new Dictionary<AgentState, List<Agent>>();

        private int lastAgentCount = 0;

        /// <summary>
        /// Recounts active agents from scratch on each call, but only appends agents to the state
        /// lists, with a Contains check so that an agent seen again is not counted twice. Example:
        /// an attacker killed earlier stays in the attackers' Killed list and keeps counting toward
        /// Killed on every later rebuild.
        /// </summary>
        private String getTroopBattleInfo()
        {
            int attackerUAlive = 0;
            int defenderUAlive = 0;
            TextObject aliveText = new TextObject("{=5CYdyMzj}Alive");
            TextObject routedText = new TextObject("{=uvjOVy5P}Routed");
            TextObject unconsciousText = new TextObject("{=bJ5SzaXp}Unconscious");
            TextObject killedText = new TextObject("{=Sj9Ux8jS}Killed");
 

            foreach (var agent in Mission.Current.AllAgents)
            {
                // Mounts and agents without a team belong to neither side, so they are left out of
                // every count.
                if (agent.IsMount || agent.Team == null)
                {
                    continue;
                }

                // Picks the list set for this agent's side; the Active case below still branches
                // on IsAttacker because alive counts are local ints, not lists.
                Dictionary<AgentState, List<Agent>> agentStateDict = agent.Team.IsAttacker ? AttackerTeamCountArr : DefenderTeamCountArr;

                switch (agent.State)
                {
                    case AgentState.None:
                        break;
                    case AgentState.Active:
                        if (agent.Team.IsAttacker)
                        {
                            attackerUAlive++;
                        }
                        else {
                            defenderUAlive++;
                        }
      
                        break;
                    case AgentState.Killed:
                        if (!agentStateDict[AgentState.Killed].Contains(agent))
                        {
                            agentStateDict[AgentState.Killed].Add(agent);
                        }
                        break;
                    case AgentState.Unconscious:
                        if (!agentStateDict[AgentState.Unconscious].Contains(agent))
                        {
                            agentStateDict[AgentState.Unconscious].Add(agent);
                        }
                        break;
                    case AgentState.Routed:
                        if (!agentStateDict[AgentState.Routed].Contains(agent))
                        {
                            agentStateDict[AgentState.Routed].Add(agent);
                        }
                        break;
                    case AgentState.Deleted:
                        break;
                    default:
                        break;
                }
            }
  
            

            // Attacker figures come first, then " VS ", then defender figures, each given as
            // label:count pairs.
            return $"{aliveText}:{attackerUAlive}  {routedText}:{AttackerTeamCountArr[AgentState.Routed].Count}  {unconsciousText}:{AttackerTeamCountArr[AgentState.Unconscious].Count}  {killedText}:{AttackerTeamCountArr[AgentState.Killed].Count}" +
                " VS " +
                $"{aliveText}:{defenderUAlive}  {routedText}:{DefenderTeamCountArr[AgentState.Routed].Count}  {unconsciousText}:{DefenderTeamCountArr[AgentState.Unconscious].Count}  {killedText}:{DefenderTeamCountArr[AgentState.Killed].Count}";
        }

        public override void OnMissionTick(float dt)
        {
            // HUD Render
            
            // Update value only when last value are different
            try
            {
                if (MCMSettings.Instance.IsDisplayBattleInfo)
                {
                    // Rebuilding walks every agent and runs linear Contains checks, so the rebuild
                    // is skipped while the agent count is the same as at the last rebuild.
                    if (Mission.Current.Agents.Count != lastAgentCount)
                    {
                        battleInfoDisplayVM.ShowValue = this.getTroopBattleInfo();
                        this.lastAgentCount = Mission.Current.Agents.Count;
                    }
                }
                else
                {
                    battleInfoDisplayVM.ShowValue = "";
                }


                var agent = Agent.Main;
                if (agent != null)
                {
                    // When the timer has not run out, the readouts keep their previous text.
                    if (this.updateHealthDisplay.IsPast)
                    {
                        hvm.ShowBar = true;

                        // A new main agent's first reading counts as no change.
                        if (agent.Health != lastHealth && agent == lastAgent)
                        {
                            // Example: lastHealth 80 and current health 95 give diff 15, so the
                            // text becomes "+15" and the next refresh waits 1 second; a drop in
                            // health sets neither text nor timer here.
                            var diff = agent.Health - lastHealth;

                            if (diff > 0)
                            { // Healed
                                dvm.PlayerDamageText = (diff > 0 ? "+" : "") + diff.ToString();
                                this.updateHealthDisplay = MissionTime.SecondsFromNow(1f);
                            }
                        }
                        else
                        {
                            // Need to add delay or it won't display
                            dvm.PlayerDamageText = "";
                            this.updateHealthDisplay = MissionTime.SecondsFromNow(0.5f);
                        }

                        // Health and limit are cast to int, so the fractional part is dropped
                        // rather than rounded.
                        hvm.PlayerHealthText = ((int)agent.Health).ToString() + "/" + ((int)agent.HealthLimit).ToString();

                        if (agent.HasMount)
                        {
                            hvm.PlayerMountHealth = ((int)agent.MountAgent.Health).ToString() + "/" + ((int)agent.MountAgent.HealthLimit).ToString();
                        }
                        else
                        {
                            hvm.PlayerMountHealth = "";
                        }

                        MissionWeapon offhandWeapon = (agent != null) ? agent.WieldedOffhandWeapon : MissionWeapon.Invalid;
                        if (!offhandWeapon.IsEmpty && offhandWeapon.IsShield())
                        {
                            // Shown only when the off-hand holds a shield, as current hit points
                            // over the modified maximum.
                            hvm.PlayerShieldHealth = offhandWeapon.HitPoints.ToString() + "/" + offhandWeapon.ModifiedMaxHitPoints.ToString();
                        }
                        else
                        {
                            hvm.PlayerShieldHealth = "";
                        }
                        // Saved after the comparison so the next refresh measures the change since
                        // this one.
                        this.lastHealth = agent.Health;
                        this.lastAgent = agent;
                    }
                }
                else
                {
                    // Zero is already past, so a main agent that appears later gets its readouts
                    // on its first tick instead of waiting out an old delay.
                    this.updateHealthDisplay = MissionTime.Zero;
                    hvm.ShowBar = false;
                }

            }catch (Exception ex)
            {
                // Swallowing the exception keeps the base tick below running even when the HUD
                // update fails.
                SubModule.LogError(ex, typeof(HealthDisplay));
            }

            base.OnMissionTick(dt);
        }


    }
}
