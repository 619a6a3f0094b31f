/*
 * Plays the game through Player's text commands and checks the printed screen, sound lines, ad
 * lines and saved level. Every test starts from a launch with PlayerPrefs wiped and Console output
 * captured in a buffer. Do clears that buffer before each command, so a result holds only that
 * command's output. Expected screens come from the levels file: Cells splits a level, Row rebuilds
 * a screen row and Solve turns the level into taps.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Each test plays the game as a person would, through the scene that stubs/Player.cs builds, from a first launch.
// The tests share the engine's static state, so they stay in this one class and run one at a time.
public class PlayTests
{
    /// <summary>
    /// Kept from Player's default so that a theory which points Player.levelFile at a temp file
    /// cannot leak it into later tests; the constructor restores it.
    /// </summary>
    private static readonly string levelFile = Player.levelFile;
    private StringBuilder output = new StringBuilder();

    public PlayTests()
    {
        // xUnit makes a new instance for each test, so each test gets its own buffer.
        Console.SetOut(new StringWriter(output));
        Player.levelFile = levelFile;
        // Wiping the prefs makes each test a first launch: level 1 with the instructions open.
        PlayerPrefs.DeleteAll();
        Player.Launch();
    }

    // What the game prints for the command, the screen last.
    string Do(string command)
    {
        output.Clear();
        Player.Do(command);
        return output.ToString();
    }

    // The cells of level k, row by row, each "i_j_bit_vis".
    static string[] Cells(int k)
    {
        // Rows are split by '|' and cells by ',', so one Split flattens the level into 16 cells in
        // row order.
        return File.ReadAllLines(levelFile)[k].Split('|', ',');
    }

    // Row r of the screen, the player's cells empty or showing the solution.
    static string Row(string[] cells, int r, bool solved)
    {
        // c[4] is the bit and c[6] the hidden flag, and cells 4r to 4r+3 form row r, in Screen's
        // layout. For example, an unsolved row 0 holding a given 0, two hidden cells and a given 1
        // gives "0  0   .   .   1  ".
        return r + " " + string.Concat(cells.Skip(4 * r).Take(4).Select(c => " " + (c[6] == '0' ? c[4] + "  " : solved ? c[4] + "' " : ".  ")));
    }

    // Taps each hidden cell to its bit, those that need two taps first.
    string Solve(int k)
    {
        string said = "";
        // cell[4] - '0' is the bit, so a 0 cell gets one tap (0') and a 1 cell gets two (0' then
        // 1'). The OrderBy key is false for 1 cells, so they come first.
        foreach (string cell in Cells(k).Where(c => c[6] == '1').OrderBy(c => c[4] == '0'))
        {
            for (int n = 0; n <= cell[4] - '0'; n++)
                said += Do("tap " + cell[0] + " " + cell[2]);
        }
        return said;
    }

    [Fact]
    public void StartLaysOutTheSavedLevel()
    {
        string screen = Player.Screen();
        Assert.Contains("Level 1/200", screen);
        for (int r = 0; r < 4; r++)
            Assert.Contains(Row(Cells(0), r, false), screen);
    }

    [Fact]
    public void InstructionsOpenOnTheFirstLaunchOnlyAndToggleTheBanner()
    {
        Assert.Contains("[ok]", Player.Screen());
        Assert.DoesNotContain("[banner ad]", Player.Screen());
        string screen = Do("ok");
        Assert.DoesNotContain("[ok]", screen);
        Assert.Contains("[banner ad]", screen);
        screen = Do("help");
        Assert.Contains("[ok]", screen);
        Assert.DoesNotContain("[banner ad]", screen);
        Player.Launch();
        Assert.DoesNotContain("[ok]", Player.Screen());
        Assert.Contains("[banner ad]", Player.Screen());
    }

    [Fact]
    public void TapsCycleAnEmptyCellWithAClickAndAGivenCellIgnoresThem()
    {
        string said = Do("tap 0 0");
        Assert.Contains("sound: click", said);
        Assert.Contains("0  0'  .   1", said);
        Assert.Contains("0  1'  .   1", Do("tap 0 0"));
        Assert.Contains("0  .   .   1", Do("tap 0 0"));
        said = Do("tap 0 2");
        Assert.DoesNotContain("sound", said);
        Assert.Contains("0  .   .   1", said);
    }

    [Fact]
    public void FourEqualBitsThroughTheTappedCellAreMarkedUntilBroken()
    {
        Do("tap 0 0");
        Do("tap 0 0");
        Do("tap 0 1");
        Do("tap 3 0");
        Do("tap 3 3");
        Assert.Equal(7, Do("tap 3 1").Count(ch => ch == '*'));
        string screen = Do("tap 0 1");
        Assert.Contains("0 *1' *1' *1  *1  ", screen);
        Assert.Equal(8, screen.Count(ch => ch == '*'));
        Assert.Contains("0  1'  .   1   1  ", Do("tap 0 1"));
    }

    [Fact]
    public void FillingTheLevelWinsAndSavesTheNextLevel()
    {
        Do("ok");
        string said = Solve(0);
        Assert.Contains("sound: success", said);
        Assert.Contains("interstitial ad shows", said);
        Assert.Contains("Solved!", Player.Screen());
        Assert.DoesNotContain("[banner ad]", Player.Screen());
        Assert.Equal(1, Common.GetInt(Common.KEY_LEVEL));
        string screen = Player.Screen();
        // Called directly, since Player.Do refuses replay while the solved screen is up; the
        // screen must stay the same.
        Player.game.BtnReplayClick();
        Assert.Equal(screen, Player.Screen());
        // Launch reloads PlayerPrefs from the file, so level 2 shows only if the win saved its
        // level there.
        Player.Launch();
        Assert.Contains("Level 2/200", Player.Screen());
    }

    [Fact]
    public void ReplayClearsThePlayersBitsAndMarks()
    {
        string start = Do("ok");
        Do("tap 0 0");
        Do("tap 0 0");
        Do("tap 0 1");
        Assert.Contains("*", Do("tap 0 1"));
        Assert.Equal(start, Do("replay"));
    }

    [Fact]
    public void NextAndAgainLoadTheSceneKeepingOneAdsAndAudioPlay()
    {
        Ads ads = Ads.Inst;
        AudioPlay audio = AudioPlay.Inst;
        Solve(0);
        Assert.Contains("Level 1/200", Do("again"));
        Assert.Contains("interstitial ad shows", Solve(0));
        string screen = Do("next");
        Assert.Contains("Level 2/200", screen);
        Assert.Contains("[banner ad]", screen);
        Assert.Same(ads, Ads.Inst);
        Assert.Same(audio, AudioPlay.Inst);
        // The scene reload built a second Ads and a second AudioPlay; Single shows that those
        // copies destroyed themselves.
        Assert.Single(Object.FindObjectsOfType<Ads>());
        Assert.Single(Object.FindObjectsOfType<AudioPlay>());
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Solve(0);
        Assert.Contains("open " + Common.androidUrl, Do("rate"));
    }

    [Fact]
    public void WrongAndRightSoundsPlayTheirClips()
    {
        output.Clear();
        Common.PlayWrong();
        Common.PlayRight();
        Assert.Equal("sound: wrong\nsound: right\n", output.ToString());
    }

    // A 6 x 6 board with no four equal bits but the line of four 0s from (r, c), whose first cell the player fills.
    [Theory]
    [InlineData(5, 2, 0, 1)]
    [InlineData(2, 5, 1, 0)]
    [InlineData(0, 2, 1, 1)]
    [InlineData(2, 0, 1, 1)]
    [InlineData(3, 0, -1, 1)]
    [InlineData(2, 5, 1, -1)]
    public void AFullGridWithFourInALineIsMarkedAndNoWin(int r, int c, int dr, int dc)
    {
        Player.levelFile = Path.GetTempFileName();
        // Cell (i, j) gets bit (i + j / 2) % 2 with integer division, so rows alternate 001100 and
        // 110011. Cells on the four-cell line from (r, c), stepping by (dr, dc), are set to 0, and
        // only (r, c) is hidden. For (5, 2, 0, 1), row 5 becomes 110000.
        File.WriteAllText(Player.levelFile, string.Join("|", Enumerable.Range(0, 6).Select(i => string.Join(",", Enumerable.Range(0, 6).Select(j =>
            i + "_" + j + "_" + (Enumerable.Range(0, 4).Any(k => i == r + k * dr && j == c + k * dc) ? 0 : (i + j / 2) % 2) + "_" + (i == r && j == c ? 1 : 0))))));
        Player.Launch();
        string screen = Do("tap " + r + " " + c);
        Assert.Equal(4, screen.Count(ch => ch == '*'));
        Assert.DoesNotContain("Solved!", screen);
    }

    [Fact]
    public void EveryLevelIsAFourByFourLevelThatItsSolutionWins()
    {
        string[] levels = File.ReadAllLines(levelFile);
        // Counts distinct lines, so a repeated level does not count toward MAX_LEVEL.
        Assert.Equal(Common.MAX_LEVEL, levels.Distinct().Count());
        for (int k = 0; k < levels.Length; k++)
        {
            string[] cells = Cells(k);
            Assert.All(levels[k].Split('|'), row => Assert.Equal(4, row.Split(',').Length));
            // n / 4 and n % 4 are the row and column of the n-th cell, so cells must be in row
            // order, with the bit and the flag each 0 or 1.
            Assert.All(Enumerable.Range(0, 16), n => Assert.Matches("^" + n / 4 + "_" + n % 4 + "_[01]_[01]$", cells[n]));
            Assert.InRange(cells.Count(c => c[6] == '1'), 6, 10);
            Common.SetInt(Common.KEY_LEVEL, k);
            Player.Launch();
            Solve(k);
            string screen = Player.Screen();
            Assert.Contains("Solved!", screen);
            for (int r = 0; r < 4; r++)
                Assert.Contains(Row(cells, r, true), screen);
            // The saved level wraps after the last one: for k = MAX_LEVEL - 1, the expected value
            // is 0.
            Assert.Equal((k + 1) % Common.MAX_LEVEL, Common.GetInt(Common.KEY_LEVEL));
        }
    }
}
