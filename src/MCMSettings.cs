/*
 * Declares the mod's global options page for the Mod Configuration Menu library.
 * AttributeGlobalSettings reads the attributed properties to build grouped, ordered controls and
 * stores their values. Other code reads them through GlobalSettings<MCMSettings>.Instance, as
 * TargetEnemyStatusLogic does for IsTargetEnemyStatusBars. Most options are plain auto-properties
 * with defaults, so changing one only matters where some reader checks it. The banner option
 * differs: its setter also writes the game's own friendly banner opacity and saves the game config
 * at once.
 */
using MCM.Abstractions.Attributes;
using MCM.Abstractions.Attributes.v1;
using TaleWorlds.Localization;
using MCM.Abstractions.Base.Global;
using TaleWorlds.MountAndBlade;

namespace ExpandCombatUI
{
    public class MCMSettings : AttributeGlobalSettings<MCMSettings>
    {
        /// <summary>
        /// The Id identifies this settings set to the library, so changing it separates the options
        /// from values already saved under the old Id.
        /// </summary>
        public override string Id => "ExpandCombatUI";

        public override string DisplayName
            => new TextObject("{=excmb_ModName}Expand Combat UI").ToString()
                + typeof(MCMSettings).Assembly.GetName().Version?.ToString(3);

        /// <summary>
        /// FolderName and FormatType tell the library which folder and which serializer format to
        /// use when storing these values.
        /// </summary>
        public override string FolderName => "Default";

        public override string FormatType => "json2";

        /// <summary>
        /// The setter pushes the choice into the engine config, where true sets friendly banner
        /// opacity to 1 and false sets it to 0. BannerlordConfig.Save runs on every assignment, so
        /// this option changes the native game setting as well as its own flag.
        /// </summary>
        [SettingPropertyGroup("{=excmb_Default}default", GroupOrder = 1)]
        [SettingProperty("{=excmb_IsPlayerBannerDisplay_Name}display our unit banner", RequireRestart = false, HintText = "{=excmb_IsPlayerBannerDisplay_Desc}toggle display our unit banner!", Order = 4)]
        public bool IsPlayerBannerDisplay { get => _isPlayerBannerDisplay; set { _isPlayerBannerDisplay = value; BannerlordConfig.FriendlyTroopsBannerOpacity = value ? 1 : 0; BannerlordConfig.Save(); } }
        
        [SettingPropertyGroup("{=excmb_Default}default", GroupOrder = 1)]
        [SettingProperty("{=excmb_IsFpsDisplay_Name}toggle display fps", RequireRestart = false, HintText = "{=excmb_IsFpsDisplay_Desc}toggle display fps", Order = 1)]
        public bool IsDisplayFps { get; set; } = true;

        [SettingPropertyGroup("{=excmb_Default}default", GroupOrder = 1)]
        [SettingProperty("{=excmb_IsDisplayComputerInfo_Name}fps display computer info", RequireRestart = false, HintText = "{=excmb_IsDisplayComputerInfo_Desc}toggle display fps computer info", Order = 2)]
        public bool IsDisplayComputerInfo { get; set; } = true;

        [SettingPropertyGroup("{=excmb_Default}default", GroupOrder = 1)]
        [SettingProperty("{=excmb_IsDisplayBattleInfo_Name}has display top battle info", RequireRestart = false, HintText = "{=excmb_IsDisplayBattleInfo_Desc}has display top battle info", Order = 3)]
        public bool IsDisplayBattleInfo { get; set; } = true;

        /// <summary>
        /// GroupOrder puts this group second, after the default group. Order sorts the controls
        /// inside a group.
        /// </summary>
        [SettingPropertyGroup("{=excmb_UnitInfo}unit info", GroupOrder = 2)]
        [SettingProperty("{=excmb_IsHeroShowName_Name}has show hero name", RequireRestart = false, HintText = "{=excmb_IsHeroShowName_Desc}", Order = 1)]
        public bool IsHeroShowName { get; set; } = true;

        [SettingPropertyGroup("{=excmb_UnitInfo}unit info", GroupOrder = 2)]
        [SettingProperty("{=excmb_IsUnitShowName_Name}has show unit name", RequireRestart = false, HintText = "{=excmb_IsUnitShowName_Desc}", Order = 1)]
        public bool IsUnitShowName { get; set; } = false;

        [SettingPropertyGroup("{=excmb_UnitInfo}unit info", GroupOrder = 2)]
        [SettingProperty("{=excmb_IsAllyHealthBars_Name}has display my troops health bars", RequireRestart = false, HintText = "{=excmb_IsAllyHealthBars_Desc}Do you want to display my troops' health bars", Order = 2)]
        public bool IsAllyHealthBars { get; set; } = true;

        [SettingPropertyGroup("{=excmb_UnitInfo}unit info", GroupOrder = 2)]
        [SettingProperty("{=excmb_IsEnemyHealthBars_Name}has display enemy troops health bars", RequireRestart = false, HintText = "{=excmb_IsEnemyHealthBars_Desc}Do you want to display enemy troops' health bars", Order = 3)]
        public bool IsEnemyHealthBars { get; set; } = true;

        [SettingPropertyGroup("{=excmb_UnitInfo}unit info", GroupOrder = 2)]
        [SettingProperty("{=excmb_IsHeroHealthBars_Name}has display hero health bars", RequireRestart = false, HintText = "{=excmb_IsHeroHealthBars_Desc}Do you want to display  hero health bars", Order = 4)]
        public bool IsHeroHealthBars { get; set; } = true;

        /// <summary>
        /// The two numbers in SettingProperty are the slider's minimum and maximum, which hold the
        /// value between 30 and 500. The default of 100 lies inside that range.
        /// </summary>
        [SettingPropertyGroup("{=excmb_UnitInfo}unit info", GroupOrder = 2)]
        [SettingProperty("{=excmb_HealthBarsDistance_Name}visible distance of blood bar", 30, 500, RequireRestart = false, HintText = "{=excmb_HealthBarsDistance_Desc}", Order = 5)]
        public int HealthBarsDistance { get; set; } = 100;

        [SettingPropertyGroup("{=excmb_UnitInfo}unit info", GroupOrder = 2)]
        [SettingProperty("{=excmb_IsHotkeyToggleDisplay_Name}has hotkey [H] toggle display", RequireRestart = false, HintText = "{=excmb_IsHotkeyToggleDisplay_Desc}Do you want to use the hotkey [H] to turn on/off the health of troops!", Order = 6)]
        public bool IsHotkeyToggleDisplay { get; set; } = true;

        [SettingPropertyGroup("{=excmb_TargetEnemyStatus}target enemy status", GroupOrder = 3)]
        [SettingProperty("{=excmb_IsTargetEnemyStatusBars_Name}has show target status", RequireRestart = false, HintText = "{=excmb_IsTargetEnemyStatusBars_Desc}", Order = 1)]
        public bool IsTargetEnemyStatusBars { get; set; } = true;

        [SettingPropertyGroup("{=excmb_TargetEnemyStatus}target enemy status", GroupOrder = 3)]
        [SettingProperty("{=excmb_IsTargetEnemyArmorStatusBars_Name}has show target armor status", RequireRestart = false, HintText = "{=excmb_IsTargetEnemyArmorStatusBars_Desc}", Order = 2)]
        public bool IsTargetEnemyArmorStatusBars { get; set; } = true;
        /// <summary>
        /// Backing field for IsPlayerBannerDisplay. Its initial true is assigned directly, so the
        /// setter does not run and BannerlordConfig is not touched until a value is assigned
        /// through the property.
        /// </summary>
        private bool _isPlayerBannerDisplay = true;
    }
}
