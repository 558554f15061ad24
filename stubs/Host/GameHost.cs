// The start: a host example that stands in for the game. It does the game's part for one module
// and no more: reads SubModule.xml, loads the module's DLL, creates its SubModule, starts a
// campaign, opens a combat mission on a mission screen and plays a short battle, printing the
// screen (each layer's movie and the value of every binding in it) after each step.
// Arguments: Name=value sets a setting of the module's MCM page; --rbm loads the Realistic Battle
// Mod stand-ins with posture on; --tournament adds the tournament behaviour first.
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Text;
using System.Xml.Linq;
using MCM.Abstractions.Base.Global;
using RBMAI;
using SandBox.Tournaments.MissionLogics;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Engine.GauntletUI;
using TaleWorlds.InputSystem;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.View.Screens;
using TaleWorlds.ScreenSystem;

public class GameHost
{
    public readonly Assembly Module;
    public readonly MBSubModuleBase SubModule;
    public Mission Mission;
    public Agent Player, Ally, EnemyLord, Cavalry, Infantry;
    private readonly bool _rbm, _tournament;

    public GameHost(params string[] args)
    {
        string folder = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(folder, "SubModule.xml")))
            folder = Path.GetDirectoryName(folder.TrimEnd('/', '\\'));
        XElement subModule = XDocument.Load(Path.Combine(folder, "SubModule.xml")).Root.Element("SubModules").Element("SubModule");
        string dll = Path.Combine(folder, "bin", "Win64_Shipping_Client", subModule.Element("DLLName").Attribute("value").Value);
        // A load context of its own gives each host a fresh module, as each start of the game does.
        Module = new AssemblyLoadContext(dll).LoadFromAssemblyPath(dll);
        SubModule = (MBSubModuleBase)Activator.CreateInstance(Module.GetType(subModule.Element("SubModuleClassType").Attribute("value").Value));
        _rbm = args.Contains("--rbm");
        _tournament = args.Contains("--tournament");
        if (_rbm)
            LoadRbm();
        foreach (string setting in args.Where(a => a.Contains('=')))
            Set(setting);
    }

    /// <summary>Loads RBM's two assemblies, with posture and its GUI on and no postures yet.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void LoadRbm()
    {
        RBMConfig.RBMConfig.postureEnabled = RBMConfig.RBMConfig.postureGUIEnabled = true;
        AgentPostures.values.Clear();
    }

    /// <summary>MCM's menu: "Name=value" sets that property of the module's settings.</summary>
    public void Set(string setting)
    {
        Type type = Module.GetTypes().First(t => t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(AttributeGlobalSettings<>));
        object settings = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
        string[] pair = setting.Split('=');
        PropertyInfo property = type.GetProperty(pair[0]);
        property.SetValue(settings, Convert.ChangeType(pair[1], property.PropertyType, CultureInfo.InvariantCulture));
    }

    /// <summary>The game's start: the initial screen, then a new campaign.</summary>
    public void Start()
    {
        ScreenManager.PushScreen(new ScreenBase());
        SubModule.OnBeforeInitialModuleScreenSetAsRoot();
        SubModule.OnGameInitializationFinished(new Game(new Campaign()));
    }

    /// <summary>Opens a mission on a new mission screen, lets the module add its behaviours, and starts it.</summary>
    public Mission OpenMission(Mission.MissionCombatType combatType = Mission.MissionCombatType.Combat)
    {
        Mission = new Mission(combatType);
        var screen = new MissionScreen();
        screen.CombatCamera.Position = new Vec3(0, -10, 2);
        ScreenManager.PushScreen(screen);
        if (_tournament)
            Mission.AddMissionBehavior(new TournamentBehavior());
        if (_rbm)
            Mission.AddMissionBehavior(new RbmPostures());
        SubModule.OnMissionBehaviorInitialize(Mission);
        Mission.AfterStart();
        return Mission;
    }

    /// <summary>The player, a mounted hero with a shield, and an ally against an enemy lord, a mounted troop and a shielded one.</summary>
    public void BuildTroops()
    {
        var ours = new Team { IsPlayerAlly = true };
        var theirs = new Team { IsAttacker = true };
        Mission.Teams.Add(ours);
        Mission.Teams.Add(theirs);
        Player = Troop("Player", ours, 0, 0, level: 12, hero: true, horse: 200, shield: 120);
        Player.IsPlayerControlled = true;
        Mission.MainAgent = Player;
        Mission.SpawnAgent(Player);
        Ally = Mission.SpawnAgent(Troop("Recruit", ours, 3, 5, level: 6, tier: 1));
        EnemyLord = Mission.SpawnAgent(Troop("Enemy Lord", theirs, 0, 30, level: 20, hero: true));
        Cavalry = Mission.SpawnAgent(Troop("Cavalry", theirs, 8, 40, level: 21, tier: 4, horse: 150));
        Infantry = Mission.SpawnAgent(Troop("Shield Infantry", theirs, -4, 20, level: 16, tier: 3, shield: 90));
    }

    private static Agent Troop(string name, Team team, float x, float y, int level, int tier = 0, bool hero = false, int horse = 0, short shield = 0)
    {
        var character = new CharacterObject { StringId = name.Replace(' ', '_').ToLowerInvariant(), Name = name, Level = level, Tier = tier, IsHero = hero };
        character.HeadArmor = level;
        character.BodyArmor = 2 * level;
        character.ArmArmor = character.LegArmor = level / 2;
        character.HorseArmor = horse > 0 ? 20 : 0;
        return new Agent
        {
            Character = character, Team = team, Health = 100, HealthLimit = 100, Position = new Vec3(x, y, 0),
            WieldedOffhandWeapon = new MissionWeapon { HitPoints = shield, ModifiedMaxHitPoints = shield },
            MountAgent = horse > 0 ? new Agent { IsMount = true, Team = team, Health = horse, HealthLimit = horse, Position = new Vec3(x, y, 0) } : null,
        };
    }

    /// <summary>Frames of dt seconds for the given time.</summary>
    public void Run(float seconds, float dt = 1 / 32f)
    {
        for (int frame = 0; frame < Math.Round(seconds / dt); frame++)
            Mission.Tick(dt);
    }

    /// <summary>One frame in which the key is released.</summary>
    public void Release(InputKey key)
    {
        InputContext.ReleasedKeys.Add(key);
        Mission.Tick(1 / 32f);
        InputContext.ReleasedKeys.Clear();
    }

    public static string Screen()
    {
        var text = new StringBuilder();
        foreach (GauntletLayer layer in ScreenManager.TopScreen.Layers.OfType<GauntletLayer>())
            foreach (var group in layer.Bindings().GroupBy(b => b.Key.Contains('.') ? b.Key.Remove(b.Key.LastIndexOf('.')) : ""))
                text.AppendLine($"  {layer.MovieName} {group.Key}: " + string.Join("  ", group.Select(b => $"{b.Key.Substring(b.Key.LastIndexOf('.') + 1)}={b.Value?.ToString().Replace("\n", " ")}")));
        return text.ToString();
    }

    public static void Main(string[] args)
    {
        var host = new GameHost(args);
        void Step(string title, Action action)
        {
            action();
            Console.WriteLine($"== {title} ==");
            Console.Write(Screen());
        }
        Step("the game starts", host.Start);
        Step("a battle opens", () => host.OpenMission());
        Step("the troops are built; a second passes", () => { host.BuildTroops(); host.Run(1); });
        Step("the player strikes the shielded troop's shield, then the troop", () =>
        {
            host.Mission.HitAgent(host.Infantry, host.Player, 30, onShield: true);
            host.Mission.HitAgent(host.Infantry, host.Player, 25);
            host.Run(1);
        });
        Step("the enemy lord wounds the player and his horse; the player's horse strikes the cavalry's", () =>
        {
            host.Mission.HitAgent(host.Player, host.EnemyLord, 35);
            host.Mission.HitAgent(host.Player.MountAgent, host.EnemyLord, 40);
            host.Mission.HitAgent(host.Cavalry.MountAgent, host.Player.MountAgent, 30);
            host.Run(1.5f);
        });
        Step("the player is healed", () => { host.Player.Health += 20; host.Run(0.5f); });
        Step("the shielded troop is killed, the cavalry knocked out, the ally routs", () =>
        {
            host.Mission.HitAgent(host.Infantry, host.Player, 100);
            host.Mission.HitAgent(host.Cavalry, host.EnemyLord, 100, blunt: true);
            host.Mission.RemoveAgent(host.Ally, AgentState.Routed);
            host.Run(1);
        });
        Step("ten seconds pass", () => host.Run(10));
        Step("H is pressed", () => host.Release(InputKey.H));
        Step("the battle ends", host.Mission.EndMission);
    }
}

/// <summary>RBM's part with --rbm: every agent gets a posture of 100, and a hit takes half its damage off it.</summary>
internal class RbmPostures : MissionLogic
{
    public override void OnAgentBuild(Agent agent, Banner banner)
    {
        AgentPostures.values[agent] = new Posture { posture = 100, maxPosture = 100 };
    }

    public override void OnAgentHit(Agent affectedAgent, Agent affectorAgent, in MissionWeapon affectorWeapon, in Blow blow, in AttackCollisionData attackCollisionData)
    {
        AgentPostures.values[affectedAgent].posture -= blow.InflictedDamage / 2f;
    }
}
