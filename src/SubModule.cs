/*
 * Mod entry point. It runs RBM detection and shows a loaded message before the main menu appears.
 * It applies this assembly's Harmony patches once per process when a campaign game starts, and
 * adds the mod's mission behaviors to each combat mission. LogError is the shared logger that the
 * other classes call from their catch blocks.
 */
using TaleWorlds.MountAndBlade;
using TaleWorlds.Library;
using HarmonyLib;
using TaleWorlds.Core;
using TaleWorlds.Localization;
using TaleWorlds.CampaignSystem;

namespace ExpandCombatUI
{
    public class SubModule : MBSubModuleBase
    {
        public override void OnMissionBehaviorInitialize(Mission mission)
        {
            base.OnMissionBehaviorInitialize(mission);

            // Missions whose combat type is anything other than Combat get none of these
            // behaviors.
            if (mission.CombatType != Mission.MissionCombatType.Combat)
                return;

            mission.AddMissionBehavior(new FpsDisplayLogic());

            mission.AddMissionBehavior(new TargetEnemyStatusLogic());

            // Player damage/status
            mission.AddMissionBehavior(new PlayerStatuLogic());
            mission.AddMissionBehavior(ViewCreatorManager.CreateMissionView<UnitStatusMissionView>(false, mission));

            // Tournament missions skip HealthDisplay but still get the other behaviors.
            if (!mission.HasMissionBehavior<SandBox.Tournaments.MissionLogics.TournamentBehavior>())
                mission.AddMissionBehavior(new HealthDisplay());
        }

        protected override void OnBeforeInitialModuleScreenSetAsRoot()
        {
            base.OnBeforeInitialModuleScreenSetAsRoot();
            RBMPatch.init();
            InformationManager.DisplayMessage(new InformationMessage(new TextObject("{=excmb_}ExpandCombatUI loaded!").ToString(), Colors.Green));
        }

        private static bool PatchesApplied = false;
        public override void OnGameInitializationFinished(Game game)
        {
            base.OnGameInitializationFinished(game);
            if (game.GameType is Campaign)
            {
                // The static flag lasts between campaigns, so PatchAll runs only on the first one.
                // A failure leaves the flag false, and the next campaign start tries again.
                if (PatchesApplied)
                    return;
                try
                {
                    var harmony = new Harmony("ExpandCombatUI");
                    harmony.PatchAll();
                    PatchesApplied = true;
                }
                catch (System.Exception)
                {
                    InformationManager.DisplayMessage(new InformationMessage("ExpandCombatUI error"));
                }
            }
        }

        public static void LogError(System.Exception e, System.Type type)
        {
            Debug.Print("[ExpandCombatUI] " + type.Name + ": " + e);
        }

        public static void LogDebug(string log)
        {
        }
    }
}
