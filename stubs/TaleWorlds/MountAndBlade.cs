// Stand-in for the game's TaleWorlds.MountAndBlade and TaleWorlds.MountAndBlade.View: only the
// members the module calls, plus the engine's side that the host drives (spawning, hits, removals,
// the clock). No physics: a hit lowers health by its damage, and an agent at 0 health falls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TaleWorlds.Core;
using TaleWorlds.Engine;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade.View.MissionViews;
using TaleWorlds.MountAndBlade.View.Screens;
using TaleWorlds.ScreenSystem;

namespace TaleWorlds.MountAndBlade
{
    public abstract class MBSubModuleBase
    {
        protected internal virtual void OnBeforeInitialModuleScreenSetAsRoot() { }

        public virtual void OnGameInitializationFinished(Game game) { }

        public virtual void OnMissionBehaviorInitialize(Mission mission) { }
    }

    public static class BannerlordConfig
    {
        public static readonly string ConfigPath = Path.Combine(Path.GetTempPath(), "BannerlordConfig.txt");

        public static float FriendlyTroopsBannerOpacity { get; set; } = 1f;

        /// <summary>
        /// Save writes only this one setting, to a file in the temp folder, whereas the game's Save
        /// writes all its options to its own config file.
        /// </summary>
        public static void Save() => File.WriteAllText(ConfigPath, FormattableString.Invariant($"FriendlyTroopsBannerOpacity={FriendlyTroopsBannerOpacity}"));
    }

    public static class ViewCreatorManager
    {
        public static T CreateMissionView<T>(bool isNetwork = false, Mission mission = null, params object[] parameters) where T : MissionView, new() => new T();
    }

    public abstract class MissionBehavior
    {
        public virtual void AfterStart() { }

        public virtual void OnDeploymentFinished() { }

        public virtual void OnMissionTick(float dt) { }

        public virtual void OnAgentBuild(Agent agent, Banner banner) { }

        public virtual void OnAgentHit(Agent affectedAgent, Agent affectorAgent, in MissionWeapon affectorWeapon, in Blow blow, in AttackCollisionData attackCollisionData) { }

        public virtual void OnAgentRemoved(Agent affectedAgent, Agent affectorAgent, AgentState agentState, KillingBlow blow) { }

        public virtual void OnAgentMount(Agent agent) { }

        public virtual void OnAgentDismount(Agent agent) { }
    }

    public abstract class MissionLogic : MissionBehavior { }

    public struct Blow
    {
        public int InflictedDamage;
    }

    public struct AttackCollisionData { }

    /// <summary>A point on the current mission's clock. The default value counts as past.</summary>
    public struct MissionTime
    {
        private readonly float _time;

        private MissionTime(float time)
        {
            _time = time;
        }

        public static MissionTime Zero => default;

        public static MissionTime SecondsFromNow(float seconds) => new MissionTime(Mission.Current.CurrentTime + seconds);

        public bool IsPast => Mission.Current.CurrentTime >= _time;
    }

    /// <summary>Only shields are modelled: a weapon with hit points is a shield, one without is empty.</summary>
    public struct MissionWeapon
    {
        public static readonly MissionWeapon Invalid = default;

        public short HitPoints { get; set; }

        public short ModifiedMaxHitPoints { get; set; }

        public bool IsEmpty => ModifiedMaxHitPoints == 0;

        public bool IsShield() => !IsEmpty;
    }

    public class Team
    {
        public bool IsAttacker { get; set; }

        public bool IsPlayerAlly { get; set; }
    }

    public class Agent
    {
        public static Agent Main => Mission.Current?.MainAgent;

        public BasicCharacterObject Character { get; set; }

        public string Name => Character?.Name;

        public bool IsMount { get; set; }

        public bool IsHuman => !IsMount;

        public bool IsHero => Character != null && Character.IsHero;

        public bool IsMainAgent => this == Main;

        public bool IsPlayerControlled { get; set; }

        public Team Team { get; set; }

        public AgentState State { get; set; } = AgentState.Active;

        public float Health { get; set; }

        public float HealthLimit { get; set; }

        public Vec3 Position { get; set; }

        public MissionWeapon WieldedOffhandWeapon { get; set; }

        public Agent MountAgent { get; set; }

        public Agent RiderAgent { get; set; }

        public bool HasMount => MountAgent != null;
    }

    public class Mission
    {
        public enum MissionCombatType { Combat, ArenaCombat, NoCombat }

        public class TeamCollection : List<Team> { }

        private readonly List<MissionBehavior> _behaviors = new List<MissionBehavior>();

        public Mission(MissionCombatType combatType)
        {
            CombatType = combatType;
            Current = this;
        }

        public static Mission Current { get; private set; }

        public MissionCombatType CombatType { get; }

        public TeamCollection Teams { get; } = new TeamCollection();

        public List<Agent> AllAgents { get; } = new List<Agent>();

        /// <summary>The agents still on the field.</summary>
        public List<Agent> Agents { get; } = new List<Agent>();

        public Agent MainAgent { get; set; }

        public float CurrentTime { get; private set; }

        public void AddMissionBehavior(MissionBehavior behavior) => _behaviors.Add(behavior);

        public bool HasMissionBehavior<T>() where T : MissionBehavior => _behaviors.OfType<T>().Any();

        private IEnumerable<MissionView> Views => _behaviors.OfType<MissionView>();

        /// <summary>Opens the views on the mission screen on top, then starts every behaviour.</summary>
        public void AfterStart()
        {
            foreach (MissionView view in Views)
            {
                view.MissionScreen = (MissionScreen)ScreenManager.TopScreen;
                view.OnMissionScreenInitialize();
            }
            foreach (MissionBehavior behavior in _behaviors)
                behavior.AfterStart();
        }

        /// <summary>Puts the agent, and the mount it rides, on the field.</summary>
        public Agent SpawnAgent(Agent agent)
        {
            if (agent.MountAgent != null)
            {
                agent.MountAgent.RiderAgent = agent;
                SpawnAgent(agent.MountAgent);
            }
            AllAgents.Add(agent);
            Agents.Add(agent);
            foreach (MissionBehavior behavior in _behaviors)
                behavior.OnAgentBuild(agent, null);
            return agent;
        }

        /// <summary>
        /// A blow on the agent's shield wears the shield, any other its health. An agent left with
        /// no health is killed, or knocked unconscious by a blunt blow.
        /// </summary>
        public void HitAgent(Agent affected, Agent affector, int damage, bool onShield = false, bool blunt = false)
        {
            MissionWeapon shield = affected.WieldedOffhandWeapon;
            if (onShield && shield.IsShield())
            {
                shield.HitPoints = (short)Math.Max(0, shield.HitPoints - damage);
                affected.WieldedOffhandWeapon = shield;
            }
            else
            {
                affected.Health = Math.Max(0, affected.Health - damage);
            }
            Blow blow = new Blow { InflictedDamage = damage };
            foreach (MissionBehavior behavior in _behaviors)
                behavior.OnAgentHit(affected, affector, MissionWeapon.Invalid, blow, default(AttackCollisionData));
            if (affected.Health <= 0)
                RemoveAgent(affected, blunt ? AgentState.Unconscious : AgentState.Killed, affector);
        }

        /// <summary>Takes the agent off the field: fallen, or routed. A fallen mount's rider is dismounted.</summary>
        public void RemoveAgent(Agent agent, AgentState state, Agent affector = null)
        {
            agent.State = state;
            Agents.Remove(agent);
            if (agent == MainAgent)
                MainAgent = null;
            if (agent.MountAgent != null)
                agent.MountAgent.RiderAgent = null;
            foreach (MissionBehavior behavior in _behaviors)
                behavior.OnAgentRemoved(agent, affector, state, default(KillingBlow));
            Agent rider = agent.RiderAgent;
            if (rider != null)
            {
                rider.MountAgent = null;
                foreach (MissionBehavior behavior in _behaviors)
                    behavior.OnAgentDismount(rider);
            }
        }

        public void Tick(float dt)
        {
            CurrentTime += dt;
            foreach (MissionBehavior behavior in _behaviors)
                behavior.OnMissionTick(dt);
            foreach (MissionView view in Views)
                view.OnMissionScreenTick(dt);
        }

        public void EndMission()
        {
            foreach (MissionView view in Views)
                view.OnMissionScreenFinalize();
        }
    }
}

namespace TaleWorlds.MountAndBlade.View.MissionViews
{
    public abstract class MissionView : MissionBehavior
    {
        public MissionScreen MissionScreen { get; internal set; }

        public int ViewOrderPriority { get; set; }

        public virtual void OnMissionScreenInitialize() { }

        public virtual void OnMissionScreenTick(float dt) { }

        public virtual void OnMissionScreenFinalize() { }
    }
}

namespace TaleWorlds.MountAndBlade.View.Screens
{
    public class MissionScreen : ScreenBase
    {
        public Camera CombatCamera { get; } = new Camera();
    }
}
