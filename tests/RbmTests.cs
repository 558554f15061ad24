/*
 * Checks the posture readings shown when RBM is loaded, RBM's two switches, and that RBM's own
 * enemy panel stays hidden.
 */
using RBMAI;
using Xunit;

public class RbmTests
{
    [Fact]
    public void PostureShowsInTheHudAndOnTheTargetPanelRoundedAsConvertToInt32()
    {
        GameHost host = Battle.Start("--rbm");
        host.Mission.HitAgent(host.Player, host.EnemyLord, 25);
        host.Mission.HitAgent(host.Infantry, host.Player, 27);
        host.Run(1 / 32f);

        // Convert.ToInt32 rounds a half to the even neighbour, and these figures pin that down:
        // 87.5 reads 88 and 86.5 reads 86, not 87.
        Assert.Equal("88/100", Battle.Source("PlayerStatusDisplay").PlayerPostureText);
        dynamic panel = Battle.Source("TargetStatusDisplay");
        Assert.True(panel.ShowTargetPosture);
        Assert.Equal(86, panel.TargetPosture);
        Assert.Equal(100, panel.TargetPostureMax);
    }

    [Fact]
    public void RbmsOwnEnemyStatusAndNameReadHiddenAfterInit()
    {
        Battle.Start("--rbm");

        // Even when set in the initializer, RBM's enemy status and name read hidden and empty once
        // the module has started.
        var visual = new PostureVisualVM { ShowEnemyStatus = true, EnemyName = "Enemy Lord" };

        Assert.False(visual.ShowEnemyStatus);
        Assert.Equal("", visual.EnemyName);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void NoPostureWhenEitherRbmSwitchIsOff(bool postureEnabled, bool postureGUIEnabled)
    {
        var host = new GameHost("--rbm");
        // The switches are set after construction but before Start. The mission and the troops are
        // then built step by step.
        RBMConfig.RBMConfig.postureEnabled = postureEnabled;
        RBMConfig.RBMConfig.postureGUIEnabled = postureGUIEnabled;
        host.Start();
        host.OpenMission();
        host.BuildTroops();
        host.Mission.HitAgent(host.Player, host.EnemyLord, 25);
        host.Mission.HitAgent(host.Infantry, host.Player, 27);
        host.Run(1 / 32f);

        Assert.Equal("", Battle.Source("PlayerStatusDisplay").PlayerPostureText);
        Assert.False(Battle.Source("TargetStatusDisplay").ShowTargetPosture);
    }
}
