// The menu: the example's start, its buttons, and the way into the game.
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void EachButtonOpensOrClosesItsOwnPageQuitQuitsAndPlayStartsTheGame()
    {
        // Start adds its own handler, which only sets Program's flag, so the test adds a second to
        // see quit raise the event.
        bool quit = false;
        Program.Start();
        Application.quitting += () => quit = true;
        Assert.Equal("menu: help page open, acknowledgement page closed", Program.Do("help"));
        Assert.Equal("menu: help page open, acknowledgement page open", Program.Do("ack"));
        Assert.Equal("menu: help page closed, acknowledgement page open", Program.Do("return"));
        Assert.Equal("menu: help page closed, acknowledgement page closed", Program.Do("return2"));
        Program.Do("quit");
        Assert.True(quit);
        // The screen returned is already the game's, with its clock at 00:00.
        Assert.StartsWith("time 00:00", Program.Do("play"));
    }
}
