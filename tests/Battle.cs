using TaleWorlds.Engine.GauntletUI;
using TaleWorlds.ScreenSystem;
using Xunit;

// The game's state is global, as in the game: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the module through the host example and reads what the screen shows.</summary>
internal static class Battle
{
    /// <summary>A started game with a combat mission open and the troops built.</summary>
    public static GameHost Start(params string[] args)
    {
        var host = new GameHost(args);
        host.Start();
        host.OpenMission();
        host.BuildTroops();
        return host;
    }

    /// <summary>The data source of the first layer that shows the movie, or null.</summary>
    public static dynamic Source(string movie) => ScreenManager.TopScreen.Layers.OfType<GauntletLayer>().FirstOrDefault(layer => layer.MovieName == movie)?.DataSource;

    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
