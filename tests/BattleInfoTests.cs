/*
 * Checks the battle-info bar, which counts alive, routed, unconscious and killed troops for each
 * side around "VS", and that tournaments have none.
 */
using TaleWorlds.Core;
using Xunit;

public class BattleInfoTests
{
    [Fact]
    public void TheBarCountsBothSidesAsTroopsFallOrFlee()
    {
        GameHost host = Battle.Start();
        host.Run(1 / 32f);
        Assert.Equal("Alive:3  Routed:0  Unconscious:0  Killed:0 VS Alive:2  Routed:0  Unconscious:0  Killed:0", (string)Battle.Source("BattleInfoDisplay").ShowValue);

        // The infantry dies, the cavalry is knocked out by a blunt blow and the ally routs, so the
        // first side goes from 3 alive to 1 alive, 1 unconscious, 1 killed, and the second from 2
        // alive to 1 alive, 1 routed.
        host.Mission.HitAgent(host.Infantry, host.Player, 100);
        host.Mission.HitAgent(host.Cavalry, host.Player, 100, blunt: true);
        host.Mission.RemoveAgent(host.Ally, AgentState.Routed);
        host.Run(1 / 32f);
        Assert.Equal("Alive:1  Routed:0  Unconscious:1  Killed:1 VS Alive:1  Routed:1  Unconscious:0  Killed:0", (string)Battle.Source("BattleInfoDisplay").ShowValue);
    }

    [Fact]
    public void TheBarEmptiesWhenOffAndTournamentsHaveNone()
    {
        GameHost host = Battle.Start();
        host.Run(1 / 32f);
        host.Set("IsDisplayBattleInfo=false");
        host.Run(1 / 32f);
        Assert.Equal("", (string)Battle.Source("BattleInfoDisplay").ShowValue);

        // A tournament still gets unit health bars but no battle-info source.
        Battle.Start("--tournament");
        Assert.Null(Battle.Source("BattleInfoDisplay"));
        Assert.NotNull(Battle.Source("UnitStatus"));
    }
}
