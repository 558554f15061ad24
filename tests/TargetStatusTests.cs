/*
 * Checks the target panel: which hits open it, what it shows of a target's health, shield, mount
 * and armour, what holds it back, and when it closes.
 */
using TaleWorlds.Engine.Options;
using Xunit;

public class TargetStatusTests
{
    [Fact]
    public void AHitByThePlayerOrHisMountShowsTheTarget()
    {
        GameHost host = Battle.Start();
        dynamic panel = Battle.Source("TargetStatusDisplay");

        // The shield hit takes 30 of 90 shield points and leaves health at 100/100. The infantry
        // has no mount, so there is no mount bar.
        host.Mission.HitAgent(host.Infantry, host.Player, 30, onShield: true);
        Assert.True(panel.ShowTargetStatusBar);
        Assert.Equal("T3 Shield Infantry (Lv:16)", panel.TargetName);
        Assert.Equal(" (100/100)", panel.TargetHealthText);
        Assert.True(panel.ShowTargetShieldBar);
        Assert.Equal(60, panel.TargetShieldHealth);
        Assert.Equal(90, panel.TargetShieldHealthMax);
        Assert.False(panel.ShowTargetMonutBar);
        // The part labels are the game's own localisation ids, which have no text here.
        Assert.Equal("All:64 :16 :32\n:8 :8 :0", panel.TargetArmorText);
        Assert.True(panel.ShowTargetArmorBar);
        host.Set("IsTargetEnemyArmorStatusBars=false");
        Assert.False(panel.ShowTargetArmorBar);

        // After eleven seconds the panel has closed. A blow from the player's mount on the
        // cavalry's mount then names the rider and shows the mount at 150 less 30.
        host.Run(11);
        host.Mission.HitAgent(host.Cavalry.MountAgent, host.Player.MountAgent, 30);
        Assert.Equal("T4 Cavalry (Lv:21)", panel.TargetName);
        Assert.True(panel.ShowTargetMonutBar);
        Assert.Equal(120, panel.TargetMountHealth);
        Assert.Equal(150, panel.TargetMountHealthMax);

        host.Run(11);
        host.Mission.HitAgent(host.EnemyLord, host.Player, 10);
        Assert.Equal("Enemy Lord (Lv:20)", panel.TargetName);
        Assert.Equal(" (90/100)", panel.TargetHealthText);
    }

    [Fact]
    public void OthersHitsOnANewTargetARiderlessHorseAndTheSwitchesOffShowNothingNew()
    {
        GameHost host = Battle.Start();
        dynamic panel = Battle.Source("TargetStatusDisplay");

        // A hit by anyone but the player or his mount opens nothing.
        host.Mission.HitAgent(host.Cavalry, host.Ally, 10);
        Assert.False(panel.ShowTargetStatusBar);

        host.Set("IsTargetEnemyStatusBars=false");
        host.Mission.HitAgent(host.Cavalry, host.Player, 10);
        Assert.False(panel.ShowTargetStatusBar);

        host.Set("IsTargetEnemyStatusBars=true");
        // With this native option at 1, the player's hit opens nothing. The finally block puts it
        // back to 0 because the option outlives this test.
        NativeOptions.SetConfig(NativeOptions.NativeOptionsType.FriendlyFireDamageReturnedToAttacker, 1);
        try
        {
            host.Mission.HitAgent(host.Cavalry, host.Player, 10);
            Assert.False(panel.ShowTargetStatusBar);
        }
        finally
        {
            NativeOptions.SetConfig(NativeOptions.NativeOptionsType.FriendlyFireDamageReturnedToAttacker, 0);
        }

        // A horse whose rider has fallen is no target: the shown one stays and refreshes.
        host.Mission.HitAgent(host.Infantry, host.Player, 10);
        host.Mission.HitAgent(host.Cavalry, host.Ally, 100);
        host.Mission.HitAgent(host.Cavalry.MountAgent, host.Player, 10);
        // The ally's blow is picked up on a later tick: 90 less 10 reads 80 after 1.1 seconds.
        host.Mission.HitAgent(host.Infantry, host.Ally, 10);
        host.Run(1.1f);
        Assert.Equal(" (80/100)", panel.TargetHealthText);
    }

    [Fact]
    public void ThePanelClosesThreeSecondsAfterAKillAndTenAfterTheLastHit()
    {
        GameHost host = Battle.Start();
        dynamic panel = Battle.Source("TargetStatusDisplay");

        host.Mission.HitAgent(host.Infantry, host.Player, 100);
        // A kill holds the panel for three seconds, so it is still shown at 2.5 and gone by 3.5.
        host.Run(2.5f);
        Assert.True(panel.ShowTargetStatusBar);
        host.Run(1);
        Assert.False(panel.ShowTargetStatusBar);

        host.Mission.HitAgent(host.Cavalry, host.Player, 10);
        host.Run(5);
        // The ally's hit on the shown target restarts the ten seconds. At 14.5 s after the
        // player's hit the panel still shows; at 15.5 s it is gone.
        host.Mission.HitAgent(host.Cavalry, host.Ally, 10);
        host.Run(9.5f);
        Assert.True(panel.ShowTargetStatusBar);
        host.Run(1);
        Assert.False(panel.ShowTargetStatusBar);

        host.Mission.HitAgent(host.EnemyLord, host.Player, 10);
        // The ally's killing blow on the player's target also cuts the hold to three seconds.
        host.Mission.HitAgent(host.EnemyLord, host.Ally, 90);
        host.Run(3.5f);
        Assert.False(panel.ShowTargetStatusBar);
    }
}
