/*
 * Checks the player's HUD readings and the gain text shown beside them.
 */
using Xunit;

public class PlayerStatusTests
{
    [Fact]
    public void TheHudShowsTruncatedHealthMountAndShield()
    {
        GameHost host = Battle.Start();
        // 57.8 shows as 57, so health is truncated. The mount loses 30 of 200 and the shield 40 of
        // 120, which gives 170/200 and 80/120.
        host.Player.Health = 57.8f;
        host.Mission.HitAgent(host.Player.MountAgent, host.EnemyLord, 30);
        host.Mission.HitAgent(host.Player, host.EnemyLord, 40, onShield: true);
        host.Run(1 / 32f);

        dynamic hud = Battle.Source("PlayerStatusDisplay");
        Assert.True(hud.ShowBar);
        Assert.Equal("57/100", hud.PlayerHealthText);
        Assert.Equal("170/200", hud.PlayerMountHealth);
        Assert.Equal("80/120", hud.PlayerShieldHealth);
    }

    [Fact]
    public void OnlyAGainShowsAndTheBarHidesWithoutAMainAgent()
    {
        GameHost host = Battle.Start();
        dynamic hud = Battle.Source("PlayerStatusDisplay");
        dynamic damage = Battle.Source("PlayerDamageDisplay");
        // A new main agent's first reading is no gain.
        host.Run(1 / 32f);
        Assert.Equal("", damage.PlayerDamageText);
        host.Run(2);

        host.Mission.HitAgent(host.Player, host.EnemyLord, 20);
        host.Run(0.5f);
        Assert.Equal("80/100", hud.PlayerHealthText);
        // A loss of 20 shows no damage text; only the later +15 gain does.
        Assert.Equal("", damage.PlayerDamageText);

        host.Player.Health += 15;
        host.Run(1 / 32f);
        Assert.Equal("+15", damage.PlayerDamageText);

        host.Mission.HitAgent(host.Player, host.EnemyLord, 100);
        host.Run(1 / 32f);
        // A lethal blow leaves no main agent, so the bar hides. With the ally made main agent it
        // returns, and that agent's first reading shows no gain.
        Assert.False(hud.ShowBar);

        host.Mission.MainAgent = host.Ally;
        host.Run(1 / 32f);
        Assert.True(hud.ShowBar);
        Assert.Equal("", damage.PlayerDamageText);
    }
}
