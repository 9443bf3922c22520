// The game's jobs, played through the example's scenes and commands on the engine stand-in.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]   // the engine's state is static

public class GameTests
{
    static GameController Controller => GameController.instance;

    static string Play(int seed, string columns = "")   // a game with the seed's colours, one second in, then lands a particle every 2 s
    {
        Random.InitState(seed);
        Program.Start();
        Input.axes.Clear();
        return Run(new[] { "play", "wait 1" }.Concat(Lands(columns)).ToArray());
    }

    static string[] Lands(string columns) => columns.SelectMany(c => new[] { "wait 2", "land " + c }).ToArray();

    static string Run(params string[] commands) => commands.Aggregate("", (screen, command) => Program.Do(command));

    [Fact]
    public void ParticlesSpawnAtTheTopEveryTwoSecondsInAColourUnlikeTheLast()
    {
        Play(1);
        Assert.Equal(0, Controller.itemList.Single().transform.position.x);
        Assert.InRange(Controller.itemList[0].transform.position.y, 180, 240);   // one second below the top
        Run("wait 0.9");
        Assert.Single(Controller.itemList);
        Run("wait 0.2");
        Assert.Equal(2, Controller.itemList.Count);
        Run("wait 39");
        Item[] items = Controller.itemList.ToArray();
        Assert.Equal(21, items.Length);
        for (int i = 0; i < items.Length; i++)
        {
            byte[] c = Controller.randomColor[items[i].rank - 1];
            Assert.Equal((Color)new Color32(c[0], c[1], c[2], c[3]), items[i].GetComponent<SpriteRenderer>().color);
            Assert.Equal(items[i].rank == 4 ? "Debris" : "Item", items[i].gameObject.tag);
            if (i > 0)
                Assert.NotEqual(items[i - 1].rank, items[i].rank);
        }
    }

    [Fact]
    public void ThePoolHandsOutAnObjectHandedBackForItsTagAndLoadsThePrefabForOthers()
    {
        Play(1);
        GameObject first = Controller.itemList[0].gameObject;
        Assert.NotSame(Resources.Load<GameObject>("Prefabs/Item"), first);     // none pooled: a copy of the prefab
        ObjectPool.instance.SetGameObject(first);
        Assert.False(first.activeSelf);
        Run("wait 2");
        Assert.Same(first, Controller.itemList[1].gameObject);
        Assert.True(first.activeSelf);
        Assert.InRange(first.transform.position.y, 180, 240);                 // at the top of the game controller
    }

    [Fact]
    public void ALandedParticleIsStoredOnceOnTopOfItsColumnAndGlidesToItsCell()
    {
        Play(1, "22");                                  // green, then grey, into column 2
        Item green = Controller.itemList[0], grey = Controller.itemList[1];
        grey.gameObject.SendMessage("OnTriggerEnter2D", Controller.checkPoints[3].GetComponent<Collider2D>());
        Assert.False(grey.hasArrived);
        Assert.Equal(1, Controller.greyNum);
        Run("wait 12");
        Assert.True(green.hasArrived && green.transform.position == new Vector3(0, -360, -1));
        Assert.True(grey.hasArrived && grey.transform.position == new Vector3(0, -300, -1));
        Assert.EndsWith("closed\n00000\r\n00000\r\n24000\r\n00000\r\n00000\r\n", Run("ranks"));   // the rank test's grid
    }

    [Fact]
    public void ARowOfThreeClearsAndTheParticlesAboveDropAndClearAgainButGreyNever()
    {
        Play(11, "30041432");                           // reds in row 0 of columns 0 to 2, a green above the one in column 0
        Assert.Contains("score 10  IPG 1  red 1  green 0", Run("wait 12"));
        Assert.Contains("closed\n20000\r\n", Run("ranks"));
        Run(Lands("340430"));                           // two more greens into column 0, four greys in column 4
        Assert.Contains("score 20  IPG 2  red 1  green 1", Run("wait 12"));
        Assert.EndsWith("closed\n00000\r\n00000\r\n00000\r\n22330\r\n44440\r\n", Run("ranks"));
    }

    [Fact]
    public void AColumnClearDropsTheParticleAboveThreeRowsAndARowItCompletesInTheSameFrameScoresTenMore()
    {
        Play(11, "1023034");                            // two reds in column 0, greens in row 0 of columns 1 and 2, two greys in column 3
        // The third red, landed once it has fallen below its cell, comes back up after the green above it has arrived.
        Assert.Contains("score 0 ", Run("wait 10.5", "land 0", "land 4", "land 3", "land 0"));
        Assert.Contains("score 30  IPG 2  red 1  green 1", Run("wait 4"));
        Assert.EndsWith("\n00000\r\n00000\r\n00000\r\n44400\r\n23000\r\n", Run("ranks"));   // column 0 empty, three greys stay
    }

    [Fact]
    public void TheFighterMovesInsideItsBoxAndDestroysDebrisOnlyFromItsTop()
    {
        Play(1);
        Assert.Contains("falling: green, grey\n", Run("wait 2", "hit 40 10"));     // from the side
        Assert.Contains("falling: green, grey\n", Run("hit 0 -10"));               // from below
        Assert.Matches("score 10 .* debris hits 1\n.*falling: green\n", Run("hit -31 1"));
        Assert.Contains("fighter (43.2, 0)", Run("axis 1 0", "wait 0.5"));
        Assert.Contains("fighter (103, 47)", Run("axis 1 1", "wait 3"));
        Assert.Contains("fighter (-103, -47)", Run("axis -1 -1", "wait 5"));
    }

    [Fact]
    public void TheClockShowsMinutesAndSecondsAndAllStopsWhilePaused()
    {
        Play(1);
        string screen = Run("wait 60.5", "space");
        Assert.Matches("^time 01:01 (.|\n)*pause open", screen);
        Vector3 position = Controller.itemList[0].transform.position;
        Assert.Equal(screen, Run("wait 5"));            // no time, spawn or fall
        Assert.True(position == Controller.itemList[0].transform.position);
        Assert.Contains("pause closed", Run("space"));
        Assert.StartsWith("time 01:02", Run("wait 1"));
        Assert.Contains("pause closed", Run("space", "resume"));
        Assert.StartsWith("time 01:03", Run("wait 1"));
    }

    [Theory]
    [InlineData("01234012340123", "\"Opps! Debris are filled in the storage!\" in black")]
    [InlineData("00000123412340", "\"Opps! Ionised particles are not successfully lined in the storage!\" in white")]  // also the fifth grey
    public void StoringEndsTheGameWithItsReasonAndTimeStops(string columns, string reason)
    {
        string screen = Play(25, columns);
        Assert.EndsWith("game over open: " + reason, screen);
        Assert.Equal(screen, Run("wait 2"));
    }

    [Fact]
    public void TheWinAt100PointsComesBeforeTheOtherReasons()
    {
        Play(25);
        string screen = "";
        for (int i = 0; i < 40 && !screen.Contains("debris hits 9"); i++)
            screen = Run("wait 2", "hit 0 10");
        Run("land 0", "land 1", "land 0", "land 0", "press");   // three reds into column 0, and the fighter pressed
        for (int i = 0; i < 5000 && !screen.Contains("score 100"); i++)
            screen = Run("wait 0.02");
        Assert.EndsWith("game over closed", screen);            // the clear comes after the frame's check
        Assert.EndsWith("game over open: \"Congratulations! You Won!\" in yellow", Run("touch"));
    }

    [Fact]
    public void ThePressedFighterEndsTheGameWhenParticlesTouchAndRestartAndHomeLeaveIt()
    {
        Play(25);
        Assert.EndsWith("game over closed", Run("wait 6", "press", "release", "touch"));
        string screen = Run("press", "touch");
        Assert.EndsWith("game over open: \"Opps! Space Fighter has been destroyed!\" in red", screen);
        Assert.Equal(screen, Run("wait 2"));
        Assert.Matches("^time 00:02 .*\n.*falling: \\w.*\npause closed  game over closed$", Run("restart", "wait 2.5"));
        Run("wait 4.5", "press", "touch");
        Assert.StartsWith("menu:", Run("home"));
    }
}
