/*
 * Connects the mission lifecycle to UnitStatusVM and the "UnitStatus" Gauntlet movie. On screen
 * initialize it creates the view model with the combat camera, loads the movie on a new layer and
 * sets _initialized. Finalize removes the layer, finalizes the view model and clears the
 * references. Between those two points, agent events are passed on: built and hit agents are
 * filtered by the MCM settings before they are registered, removal, hit, mount and dismount reach
 * the view model, and each screen tick drives its Tick.
 */
using TaleWorlds.Core;
using TaleWorlds.Engine.GauntletUI;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.View.MissionViews;
using TaleWorlds.ScreenSystem;

namespace ExpandCombatUI
{
    public class UnitStatusMissionView : MissionView
    {
        private UnitStatusVM _dataSource;
        private bool _initialized = false;
        private GauntletLayer _gauntletLayer;

        public override void OnMissionScreenTick(float dt)
        {
            base.OnMissionScreenTick(dt);
            Mission.TeamCollection team = Mission.Current.Teams;
            // Tick runs only when there is at least one team and a focused layer.
            // UnitStatusVM.Tick reads ScreenManager.FocusedLayer.Input for the hotkey, so the null
            // check keeps that read from failing.
            if (team != null && team.Count > 0 && ScreenManager.FocusedLayer != null) _dataSource.Tick(dt);
        }

        public override void OnMissionScreenInitialize()
        {
            base.OnMissionScreenInitialize();
            UnitStatusInitialize();
        }

        public void UnitStatusInitialize()
        {
            _dataSource = new UnitStatusVM(base.MissionScreen.CombatCamera);
            _gauntletLayer = new GauntletLayer(this.ViewOrderPriority, "GauntletLayer", false);
            _gauntletLayer.LoadMovie("UnitStatus", _dataSource);
            base.MissionScreen.AddLayer(_gauntletLayer);
            _initialized = true;
        }

        public override void OnMissionScreenFinalize()
        {
            base.OnMissionScreenFinalize();
            UnitStatusFinalize();
        }

        public void UnitStatusFinalize()
        {
            // Removes the layer first, then finalizes the view model, and clears _initialized so
            // the guarded agent handlers ignore later events.
            base.MissionScreen.RemoveLayer(this._gauntletLayer);
            _dataSource.OnFinalize();
            _dataSource = null;
            _gauntletLayer = null;
            _initialized = false;
        }

        public override void OnAgentBuild(Agent agent, Banner banner)
        {
            base.OnAgentBuild(agent, banner);
            if (_initialized) AddAgent(agent);
        }

        private void AddAgent(Agent agent)
        {
            // An agent qualifies only if it is human and has a team. It must then be an ally with
            // ally bars on, an enemy with enemy bars on, or a hero with hero bars on.
            // AddAgentToMap ignores agents already present, so repeated calls from hits add
            // nothing.
            if (agent != null && agent.IsHuman && agent.Team != null && (((MCM.Abstractions.Base.Global.GlobalSettings<MCMSettings>.Instance.IsAllyHealthBars && agent.Team.IsPlayerAlly) ||
                (MCM.Abstractions.Base.Global.GlobalSettings<MCMSettings>.Instance.IsEnemyHealthBars && !agent.Team.IsPlayerAlly))
                || (MCM.Abstractions.Base.Global.GlobalSettings<MCMSettings>.Instance.IsHeroHealthBars && agent.IsHero))) _dataSource.AddAgentToMap(agent);
        }

        public override void OnAgentRemoved(Agent affectedAgent, Agent affectorAgent, AgentState agentState, KillingBlow blow)
        {
            base.OnAgentRemoved(affectedAgent, affectorAgent, agentState, blow);
            if (_initialized) _dataSource.OnAgentRemoved(affectedAgent);
        }

        public override void OnAgentHit(Agent affectedAgent, Agent affectorAgent, in MissionWeapon affectorWeapon, in Blow blow, in AttackCollisionData attackCollisionData)
        {
            base.OnAgentHit(affectedAgent, affectorAgent, in affectorWeapon, in blow, in attackCollisionData);
            // Registering on hit lets an agent appear once struck even if it did not qualify at
            // build time or was built before initialization. A hit mount fails the human test here
            // and is mapped to its rider inside UnitStatusVM.OnAgentHit.
            AddAgent(affectedAgent);
            _dataSource.OnAgentHit(affectedAgent);
        }

        public override void OnAgentMount(Agent agent)
        {
            base.OnAgentMount(agent);
            _dataSource.OnAgentMount(agent);
        }

        public override void OnAgentDismount(Agent agent)
        {
            base.OnAgentDismount(agent);
            _dataSource.OnAgentDismount(agent);
        }
    }
}
