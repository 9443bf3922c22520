// The start: the example's sample run, through its scenes and the engine stand-in's frames.
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SampleRunGoesFromTheMenuToAGameAndBack()
    {
        bool quit = false;
        Program.Start();
        Application.quitting += () => quit = true;
        Assert.Contains("help page open", Program.Do("help"));
        Assert.Contains("help page closed", Program.Do("return"));
        Program.Do("play");
        Assert.Contains("time 00:02", Program.Do("wait 3"));
        Program.Do("land 2");
        Program.Do("wait 10");
        Assert.Matches("\n00000\r\n00000\r\n[1-4]0000\r\n00000\r\n00000\r\n$", Program.Do("ranks"));
        Assert.Contains("pause open", Program.Do("space"));
        Assert.Contains("pause closed", Program.Do("space"));
        Assert.StartsWith("menu:", Program.Do("home"));
        Program.Do("quit");
        Assert.True(quit);
    }
}
