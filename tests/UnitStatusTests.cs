/*
 * Checks the health bars over agents: which agents get one under the settings, their names and
 * health, hiding by distance, camera and the H key, and removal when agents leave.
 */
using TaleWorlds.Core;
using TaleWorlds.InputSystem;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;
using Xunit;

public class UnitStatusTests
{
    /// <summary>
    /// Finds the bar tied to the agent. It gives null when the agent has none, and SingleOrDefault
    /// throws if two bars share the agent.
    /// </summary>
    private static dynamic Bar(Agent agent) => ((IEnumerable<dynamic>)Battle.Source("UnitStatus").AgentStatus).SingleOrDefault(bar => bar._agent == agent);

    [Fact]
    public void BarsFollowTheSettingsAndShowTheHitAgentsHealth()
    {
        GameHost host = Battle.Start("IsAllyHealthBars=false");
        Assert.Null(Bar(host.Ally));
        Assert.NotNull(Bar(host.Player));
        Assert.NotNull(Bar(host.Cavalry));
        // By default only the lord's name shows; the cavalry's bar has none.
        Assert.Equal("Enemy Lord", Bar(host.EnemyLord).Name);
        Assert.Equal("", Bar(host.Cavalry).Name);

        host = Battle.Start("IsEnemyHealthBars=false", "IsHeroHealthBars=false", "IsUnitShowName=true");
        Assert.Null(Bar(host.EnemyLord));
        Assert.Null(Bar(host.Cavalry));
        // The bar updates on the hit itself, with no tick: 100 less 25 gives 75. IsUnitShowName
        // shows even a recruit's name.
        host.Mission.HitAgent(host.Ally, host.Cavalry, 25);
        dynamic ally = Bar(host.Ally);
        Assert.Equal(75, ally.Health);
        Assert.Equal(100, ally.HealthMax);
        Assert.True(ally.IsAlly);
        Assert.Equal("Recruit", ally.Name);
    }

    [Fact]
    public void BarsBeyondTheDistanceOrBehindTheCameraAreHidden()
    {
        GameHost host = Battle.Start("HealthBarsDistance=50");
        dynamic bar = Bar(host.Infantry);
        host.Run(1 / 32f);
        Assert.False(bar.IsHidden);
        Assert.Equal(832f, (float)bar.ScreenXPosition);

        // The first move tests the 50-unit distance limit and the second puts the infantry behind
        // the camera. Each hides the bar on the next tick.
        host.Infantry.Position = new Vec3(-4, 45, 0);
        host.Run(1 / 32f);
        Assert.True(bar.IsHidden);

        host.Infantry.Position = new Vec3(-4, -20, 0);
        host.Run(1 / 32f);
        Assert.True(bar.IsHidden);
    }

    [Fact]
    public void TheHKeyTogglesAllBarsOnlyWhenTheHotkeyIsOn()
    {
        GameHost host = Battle.Start();
        // Releasing H hides every bar and a second release shows them again. With
        // IsHotkeyToggleDisplay off, the key does nothing.
        host.Release(InputKey.H);
        Assert.True(Bar(host.Ally).IsHidden);
        Assert.True(Bar(host.EnemyLord).IsHidden);

        host.Release(InputKey.H);
        Assert.False(Bar(host.Ally).IsHidden);

        host.Set("IsHotkeyToggleDisplay=false");
        host.Release(InputKey.H);
        Assert.False(Bar(host.Ally).IsHidden);
    }

    [Fact]
    public void KilledAndRoutedAgentsLeaveTheList()
    {
        GameHost host = Battle.Start();
        host.Mission.HitAgent(host.Infantry, host.Player, 100);
        host.Mission.RemoveAgent(host.Ally, AgentState.Routed);
        host.Run(1 / 32f);

        Assert.Null(Bar(host.Infantry));
        Assert.Null(Bar(host.Ally));
        Assert.NotNull(Bar(host.Cavalry));
    }

    [Fact]
    public void AHitOnAMountRefreshesItsRidersBar()
    {
        GameHost host = Battle.Start();
        // The rider's health is set directly, with no hit. The blow on his mount refreshes the
        // rider's bar, so it reads that 60.
        host.Cavalry.Health = 60;

        host.Mission.HitAgent(host.Cavalry.MountAgent, host.EnemyLord, 10);

        Assert.Equal(60, Bar(host.Cavalry).Health);
    }
}
