/*
 * Checks how the module loads and where its displays appear: a whole run from the entry point,
 * layers only in combat missions, the player-banner setting written into the game's config, and
 * the module's error logging.
 */
using System.Reflection;
using TaleWorlds.Engine.GauntletUI;
using TaleWorlds.MountAndBlade;
using TaleWorlds.ScreenSystem;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void TheStartLoadsTheModuleFromSubModuleXmlAndShowsTheBattle()
    {
        string output = Battle.Output(() => GameHost.Main(new string[0]));

        Assert.Contains("[message] ExpandCombatUI loaded!", output);
        Assert.Contains("UnitStatus AgentStatus[0]: ", output);
        Assert.Contains("== the battle ends ==", output);
    }

    [Fact]
    public void OnlyCombatMissionsGetTheDisplays()
    {
        var host = new GameHost();
        host.Start();

        // A NoCombat mission gets no layers at all.
        host.OpenMission(Mission.MissionCombatType.NoCombat);
        Assert.Empty(ScreenManager.TopScreen.Layers);

        host.OpenMission();
        // Assert.Equal compares the sequences in order, so this fixes the order of the layers as
        // well as their names.
        Assert.Equal(
            new[] { "UnitStatus", "FpsDisplay", "TargetStatusDisplay", "PlayerDamageDisplay", "PlayerStatusDisplay", "PlayerDamageDisplay", "PlayerStatusDisplay", "BattleInfoDisplay" },
            ScreenManager.TopScreen.Layers.OfType<GauntletLayer>().Select(layer => layer.MovieName));
    }

    [Fact]
    public void ThePlayerBannerSettingSetsAndSavesTheFriendlyBannerOpacity()
    {
        var host = new GameHost("IsPlayerBannerDisplay=false");
        // Passing the setting to the constructor is enough: the opacity is already 0 and saved
        // before Start runs.
        Assert.Equal(0f, BannerlordConfig.FriendlyTroopsBannerOpacity);
        Assert.Equal("FriendlyTroopsBannerOpacity=0", File.ReadAllText(BannerlordConfig.ConfigPath));

        host.Set("IsPlayerBannerDisplay=true");
        Assert.Equal(1f, BannerlordConfig.FriendlyTroopsBannerOpacity);
        Assert.Equal("FriendlyTroopsBannerOpacity=1", File.ReadAllText(BannerlordConfig.ConfigPath));
    }

    [Fact]
    public void LogErrorWritesTheTypeAndTheExceptionToTheGameLog()
    {
        // GetMethod with no binding flags finds only a public LogError, and invoking it with a
        // null target requires it to be static.
        MethodInfo logError = new GameHost().Module.GetType("ExpandCombatUI.SubModule").GetMethod("LogError");

        string output = Battle.Output(() => logError.Invoke(null, new object[] { new InvalidOperationException("no target"), typeof(Mission) }));

        Assert.Contains("[log] [ExpandCombatUI] Mission: System.InvalidOperationException: no target", output);
    }
}
