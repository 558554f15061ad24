/*
 * Checks the FPS line: its rate follows the frame time (1/32 s frames read 32, 1/8 s frames read
 * 8), IsDisplayComputerInfo adds the processor count, the OS version and a figure in MB, and
 * IsDisplayFps=false empties it.
 */
using Xunit;

public class FpsTests
{
    [Fact]
    public void TheFpsLineFollowsTheFrameTimesAndBothToggles()
    {
        GameHost host = Battle.Start("IsDisplayComputerInfo=false");
        host.Run(1, 1 / 32f);
        Assert.Equal("FPS: 32", (string)Battle.Source("FpsDisplay").FpsText);

        host.Set("IsDisplayComputerInfo=true");
        host.Run(1, 1 / 8f);
        Assert.StartsWith($"FPS: 8  {Environment.ProcessorCount} CPU  {Environment.OSVersion}  ", (string)Battle.Source("FpsDisplay").FpsText);
        Assert.EndsWith(" MB", (string)Battle.Source("FpsDisplay").FpsText);

        host.Set("IsDisplayFps=false");
        host.Run(1);
        Assert.Equal("", (string)Battle.Source("FpsDisplay").FpsText);
    }
}
