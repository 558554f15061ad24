/*
 * Mission logic that shows a status panel for the last agent the player hit. The panel lists name,
 * tier and level, health, mount and shield bars, armor sums and, when RBM posture is on, posture.
 * OnAgentHit picks or refreshes the target and its display deadline, and OnMissionTick hides the
 * panel once that deadline passes. UpdateTargetStatus copies the target's figures into
 * TargetEnemyStatusVM at most once a second. The view model and its layer are built in AfterStart,
 * which must run before either handler.
 */
using System;
using TaleWorlds.Core;
using TaleWorlds.Engine;
using TaleWorlds.Engine.GauntletUI;
using TaleWorlds.Engine.Options;
using TaleWorlds.InputSystem;
using TaleWorlds.Library;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.ViewModelCollection;
using TaleWorlds.ScreenSystem;
using TaleWorlds.Engine.Screens;
using TaleWorlds.MountAndBlade.GauntletUI.Widgets.Mission.Singleplayer;
using TaleWorlds.ObjectSystem;
using TaleWorlds.MountAndBlade.View.MissionViews;
using TaleWorlds.MountAndBlade.GauntletUI.Widgets.Mission.NameMarker;
using TaleWorlds.CampaignSystem;

namespace ExpandCombatUI
{
    public class TargetEnemyStatusLogic : MissionLogic
    {
        private TargetEnemyStatusVM _dataSource;
        private GauntletLayer _gauntletLayer;
        /// <summary>
        /// Seconds the panel stays up after a hit on a living target, and after a hit that leaves
        /// the target dead.
        /// </summary>
        private static int DisplayTime = 10;
        private static int DieDisplayTime = 3;

        private MissionTime DisplayMissionTime;

        /// <summary>
        /// StringId of the character whose armor text is current. Armor is recomputed only when a
        /// target with a different character is shown.
        /// </summary>
        private string armorCharacterId;
        private MissionTime targetStatusMissionTime;

        public override void OnMissionTick(float dt)
        {
            // Once the deadline passes the target is dropped, so the player's next hit starts a
            // new one. Until then a living target is refreshed, subject to the one-second
            // throttle.
            if (DisplayMissionTime.IsPast)
            {
                PlayerTarger = null;
                _dataSource.ShowTargetStatusBar = false;
            }
            else if (PlayerTarger != null && PlayerTarger.Health > 0)
            {
                UpdateTargetStatus();
            }
        }

        public override void AfterStart()
        {
            _dataSource = new TargetEnemyStatusVM();
            _gauntletLayer = new GauntletLayer(1, "GauntletLayer", false);
            ScreenManager.TopScreen.AddLayer(_gauntletLayer);
            _gauntletLayer.LoadMovie("TargetStatusDisplay", _dataSource);
        }

        public Agent PlayerTarger { get; set; } = null;

        public override void OnAgentHit(Agent affectedAgent, Agent affectorAgent, in MissionWeapon affectorWeapon, in Blow blow, in AttackCollisionData attackCollisionData)
        {
            base.OnAgentHit(affectedAgent, affectorAgent, in affectorWeapon, in blow, in attackCollisionData);
            // The panel is skipped when its option is off, when there is no player agent, or when
            // the native option for returning friendly fire damage to the attacker is set to
            // anything but 0.
            if (affectedAgent == null || affectorAgent == null || Agent.Main == null
                || !MCM.Abstractions.Base.Global.GlobalSettings<MCMSettings>.Instance.IsTargetEnemyStatusBars
                || NativeOptions.GetConfig(NativeOptions.NativeOptionsType.FriendlyFireDamageReturnedToAttacker) != 0)
                return;
            try
            {
                // A hit on a mount counts as a hit on its rider. A riderless mount is ignored.
                var target = affectedAgent.IsMount ? affectedAgent.RiderAgent : affectedAgent;
                if (target == null) return;
                // Any further hit on the current target only resets its time, whoever lands it.
                if (target == PlayerTarger)
                {
                    DisplayMissionTime = MissionTime.SecondsFromNow(target.Health > 0 ? DisplayTime : DieDisplayTime);
                    return;
                }
                // A hit by the player or by the player's own mount makes the target current.
                // Because UpdateTargetStatus is throttled, a new target hit within a second of the
                // last refresh keeps the previous figures on the panel until a later tick passes
                // the throttle.
                if (affectorAgent == Agent.Main || affectorAgent == Agent.Main.MountAgent)
                {
                    PlayerTarger = target;
                    DisplayMissionTime = MissionTime.SecondsFromNow(DisplayTime);
                    UpdateTargetStatus();
                    // A killing blow shortens the deadline to DieDisplayTime, which is 3 seconds
                    // instead of 10.
                    if (PlayerTarger != null && PlayerTarger.Health <= 0)
                    {
                        DisplayMissionTime = MissionTime.SecondsFromNow(DieDisplayTime);
                    }
                }

            }
            catch (System.Exception ex)
            {
                SubModule.LogError(ex, typeof(TargetEnemyStatusLogic));
            }

        }

        private void UpdateTargetStatus()
        {
            // All targets share one throttle, so there is at most one refresh per second.
            if (!targetStatusMissionTime.IsPast) return;
            targetStatusMissionTime = MissionTime.SecondsFromNow(1);

            //update armor
            if (PlayerTarger.Character is CharacterObject character && character.StringId != armorCharacterId)
            {
                armorCharacterId = character.StringId;
                int headArmor = (int)character.GetHeadArmorSum(false);
                int bodyArmor = (int)character.GetBodyArmorSum(false);
                int armArmor = (int)character.GetArmArmorSum(false);
                int legArmor = (int)character.GetLegArmorSum(false);
                int horseArmor = (int)character.GetHorseArmorSum(false);
                int allArmor = (int)character.GetTotalArmorSum(false);
                _dataSource.TargetArmorText = $"{new TextObject("{=AllArmor}All")}:{allArmor} {new TextObject("{=O3dhjtOS}")}:{headArmor} {new TextObject("{=HkfY3Ds5}")}:{bodyArmor}\n{new TextObject("{=kx7q8ybD}")}:{armArmor} {new TextObject("{=eIws123Z}")}:{legArmor} {new TextObject("{=kftE5nvv}")}:{horseArmor}";
            }

            // Heroes get no tier prefix; a tier-3 troop at level 16 reads "T3 <name> (Lv:16)".
            var levelText = PlayerTarger.IsHero ? string.Empty : "T" + PlayerTarger.Character.GetBattleTier().ToString() + " ";
            _dataSource.TargetName = levelText + PlayerTarger.Name + " (Lv:" + PlayerTarger.Character.Level.ToString() + ")";
            _dataSource.TargetHealth = (int)PlayerTarger.Health;
            _dataSource.TargetHealthMax = (int)PlayerTarger.HealthLimit;
            if (PlayerTarger.HasMount)
            {
                _dataSource.TargetMountHealth = (int)PlayerTarger.MountAgent.Health;
                _dataSource.TargetMountHealthMax = (int)PlayerTarger.MountAgent.HealthLimit;
                // The mount and shield bars hide when their value is 0 or below, for example a
                // shield at 0 hit points.
                _dataSource.ShowTargetMonutBar = _dataSource.TargetMountHealth > 0;
            }
            else
            {
                _dataSource.ShowTargetMonutBar = false;
            }

            MissionWeapon offhandWeapon = PlayerTarger.WieldedOffhandWeapon;
            if (!offhandWeapon.IsEmpty && offhandWeapon.IsShield())
            {
                _dataSource.TargetShieldHealth = offhandWeapon.HitPoints;
                _dataSource.TargetShieldHealthMax = offhandWeapon.ModifiedMaxHitPoints;
                _dataSource.ShowTargetShieldBar = _dataSource.TargetShieldHealth > 0;
            }
            else
            {
                _dataSource.ShowTargetShieldBar = false;
            }

            if (RBMPatch.IsRBM && RBMPatch.postureEnabled)
            {
                var point = RBMPatch.getAgentPosture(PlayerTarger);
                if (point.X >= 0)
                {
                    _dataSource.TargetPosture = point.X;
                    _dataSource.TargetPostureMax = point.Y;
                    _dataSource.ShowTargetPosture = true;
                }
                else
                {
                    _dataSource.ShowTargetPosture = false;
                }
            }
            else
            {
                _dataSource.ShowTargetPosture = false;
            }
            _dataSource.ShowTargetStatusBar = true;
        }
    }
}
