/*
 * Plays the game through Game.Play as a player would and checks the text screens it returns. Each
 * test starts with Launch, which also wipes PlayerPrefs, or with Stage1, which goes on into stage
 * 1 with the tutorial already marked as seen; both rely on Game.Launch resetting the engine. The
 * saved prefs file, the static engine and Advertisement.result are shared by every test, so the
 * tests depend on xUnit running the tests of one class one after another.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// What the game does, played through the start as a player would: taps, Escape and waits.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// Each line is played in order and only the last screen is returned, so earlier screens, and
    /// the sounds listed on them, are lost.
    /// </summary>
    static string Do(params string[] lines) => lines.Select(Game.Play).ToArray().Last();

    static string Launch()
    {
        // Deleting the saved prefs makes every test start as a first-time player with only stage 1
        // open.
        PlayerPrefs.DeleteAll();
        return Game.Launch();
    }

    // Stage 1 after its tutorial; its board is ZMZ/MMM/ZMR (rock at board_2_2), its limit 5 steps.
    static string Stage1()
    {
        Launch();
        // Setting FirstTimePlay before the stage loads keeps the tutorial from showing; tapping OK
        // in the tutorial saves the same key.
        PlayerPrefs.SetString("FirstTimePlay", "true");
        return Do("tap Title", "tap PlayBtn");
    }

    [Fact]
    public void TitleLoadsMenuOnTapWobblesEvery4sAndQuitsOnEscape()
    {
        Launch();
        // Each "wait 0.1" runs 5 frames and Play adds 5 more, so every call moves 0.2 s on, and
        // calls 0, 20 and 40 are 4 s apart.
        int[] tilted = Enumerable.Range(0, 41).Where(i => Game.Play("wait 0.1").Contains("Title(tilted)")).ToArray();
        Assert.Equal(new[] { 0, 20, 40 }, tilted);
        Assert.StartsWith("== Menu", Do("tap Title"));
        Launch();
        Assert.Equal("(quit)\n", Do("esc"));
    }

    [Fact]
    public void EscapeGoesFromStageToMenuToStartThenQuits()
    {
        Stage1();
        Assert.StartsWith("== Menu", Do("esc"));
        Assert.StartsWith("== Start", Do("esc"));
        Assert.Equal("(quit)\n", Do("esc"));
    }

    [Fact]
    public void MusicButtonsMuteMusicAndSoundsAndTheSettingHolds()
    {
        Launch();
        string screen = Do("tap Title", "tap MusicPlayBtn");
        Assert.Contains("music: menu_music (muted)", screen);
        Assert.Contains("MusicPlayBtn[music_off]", screen);
        Assert.Equal("False", PlayerPrefs.GetString("musicPlay"));

        // Game.Launch without DeleteAll keeps the musicPlay setting saved in the menu, as
        // relaunching the app would; FirstTimePlay is unset here, so OKBtn first closes the
        // tutorial.
        Game.Launch();
        screen = Do("tap Title", "tap PlayBtn", "tap OKBtn", "tap board_1_0");
        Assert.Contains("music: game_music (muted)", screen);
        Assert.Contains("MusicBtn[music_off]", screen);
        Assert.Contains("sounds: muffin (muted), zombie (muted), muffin (muted)", screen);

        screen = Do("tap MusicBtn", "tap board_1_0");
        Assert.Contains("music: game_music\n", screen);
        Assert.Contains("MusicBtn[music_on]", screen);
        Assert.Contains("sounds: zombie, muffin, zombie\n", screen);
        Assert.Equal("True", PlayerPrefs.GetString("musicPlay"));
        Assert.Contains("music: menu_music\n", Do("tap HomeBtn"));
    }

    [Fact]
    public void AStageButtonPromptsAndPlayOrHardStartsThatStage()
    {
        Launch();
        Do("tap Title", "tap AllOpenBtn");
        Assert.Contains("StagePrompt: Play Stage 3?", Do("tap S3Btn"));
        string screen = Do("tap PlayBtn");
        Assert.StartsWith("== game01", screen);
        Assert.Contains("SceneNoTxt: Stage 3\n", screen);
        // Back in Menu, the last page shows, as every stage is finished.
        screen = Do("esc", "tap S62Btn", "tap HardBtn");
        Assert.StartsWith("== game02", screen);
        Assert.Contains("SceneNoTxt: Stage 62 (Hard)", screen);
    }

    [Fact]
    public void AllOpenUnlocksEveryStageAndResetWipesAndRelocks()
    {
        Launch();
        // A fresh player has only stage 1 open; S2Btn shows the lock sprite and is not
        // interactable.
        Assert.Contains("S1Btn S2Btn[lock](locked)", Do("tap Title"));
        string screen = Do("tap AllOpenBtn");
        Assert.Contains("S2Btn[open] ", screen);
        // S11Btn and S12Btn follow game09finished and game10finished.
        Assert.Contains("S11Btn[open] S12Btn[open]", screen);
        screen = Do("tap ResetBtn");
        Assert.Contains("S2Btn[lock](locked)", screen);
        Assert.Contains("S12Btn[lock](locked)", screen);
        Assert.Equal("false", PlayerPrefs.GetString("game10finished"));
        Assert.False(PlayerPrefs.HasKey("musicPlay"));
    }

    [Fact]
    public void PagesStartAtProgressAndTurnWithinTheEnds()
    {
        Launch();
        Assert.Contains("tap: S1Btn", Do("tap Title", "tap LeftBtn"));
        string screen = Do("tap RightBtn");
        Assert.Contains("tap: S16Btn", screen);
        Assert.DoesNotContain("S15Btn", screen);
        screen = Do("tap RightBtn", "tap RightBtn", "tap RightBtn", "tap RightBtn");
        Assert.Contains("tap: S61Btn", screen);
        Assert.Contains("S75Btn", screen);
        Assert.Contains("tap: S46Btn", Do("tap LeftBtn"));
        Assert.Contains("tap: S61Btn", Do("tap AllOpenBtn", "esc", "tap Title"));
    }

    [Fact]
    public void ATapSwapsTheNeighboursWithEffectsAndCountsSteps()
    {
        string screen = Stage1();
        Assert.Contains("PressCountTxt: 5 Step left", screen);
        Assert.Contains("ZMZ\nMMM\nZMR\n", screen);
        // A rock does nothing and is not counted.
        screen = Do("tap board_2_2");
        Assert.Contains("ZMZ\nMMM\nZMR\n", screen);
        Assert.Contains("5 Step left", screen);

        // Tile (1,0) turns (0,0) and (2,0) from zombie to muffin and (1,1) from muffin to zombie,
        // while (1,-1) is off the board: ZMZ/MMM/ZMR becomes MMM/MZM/ZMR.
        screen = Do("tap board_1_0");
        Assert.Contains("MMM\nMZM\nZMR\n", screen);
        Assert.Contains("4 Step left", screen);
        // Hearts marks a tile that became a muffin and Lights one that became a zombie, as the
        // second tap, which turns them back, shows; both fade within a second.
        Assert.Contains("effects: Hearts on board_0_0, Hearts on board_2_0, Lights on board_1_1\n", screen);
        Assert.Contains("sounds: muffin, zombie, muffin", screen);
        // The hint button stays hidden after the first step and appears after the second.
        Assert.DoesNotContain("HintBtn", screen);

        Assert.DoesNotContain("effects", Do("wait 1"));
        screen = Do("tap board_1_0");
        Assert.Contains("effects: Lights on board_0_0, Lights on board_2_0, Hearts on board_1_1\n", screen);
        Assert.Contains("3 Step left", screen);
        Assert.Contains("HintBtn", screen);
    }

    [Fact]
    public void ClearingTheBoardRecordsTheStageStopsTapsAndShowsWin()
    {
        Stage1();
        // Tapping (1,2) then turns (0,2) and (1,1) back into muffins and leaves the rock at (2,2),
        // so stage 1 clears in two steps.
        string screen = Do("tap board_1_0", "tap board_1_2");
        Assert.Contains("MMM\nMMM\nMMR\n", screen);
        // The stage is recorded at once under its zero-based number, but the win panel waits;
        // further taps on a cleared board change nothing.
        Assert.Equal("true", PlayerPrefs.GetString("game00finished"));
        Assert.DoesNotContain("WinTxt", screen);
        Assert.Contains("MMM\nMMM\nMMR\n", Do("tap board_1_1"));
        screen = Do("wait 1.5");
        Assert.Contains("WinTxt: You Win!", screen);
        Assert.Contains("sounds: win", screen);
        Assert.Contains("S2Btn[open] S3Btn[lock](locked)", Do("tap WinHomeBtn"));
    }

    static string LoseStage1()
    {
        // Five taps on (0,0) spend all five steps; each turns (1,0) and (0,1), so an odd count
        // leaves both as zombies: ZZZ/ZMM/ZMR. The Escape and the tap after the limit change
        // nothing.
        Do("tap board_0_0", "tap board_0_0", "tap board_0_0", "tap board_0_0");
        return Do("tap board_0_0", "esc", "tap board_1_0", "wait 1.5");
    }

    [Fact]
    public void ReachingTheLimitStopsTapsAndEscapeThenAdsLeadToReplayOrMenu()
    {
        Stage1();
        string screen = LoseStage1();
        Assert.StartsWith("== game01", screen);
        Assert.Contains("0 Step left", screen);
        Assert.Contains("ZZZ\nZMM\nZMR\n", screen);
        Assert.Contains("LoseTxt: You Lose", screen);
        Assert.Contains("sounds: lose", screen);
        // With the lose panel up, Escape no longer leaves the stage.
        Assert.StartsWith("== game01", Do("esc"));

        screen = Do("tap LoseReplayBtn");
        Assert.Contains("5 Step left", screen);
        Assert.DoesNotContain("LoseTxt", screen);
        LoseStage1();
        Assert.StartsWith("== Menu", Do("tap LoseMenuBtn"));
        Assert.StartsWith("== Start", Do("esc"));
    }

    [Fact]
    public void TheHintRewardsOnlyAVideoWatchedToTheEnd()
    {
        Stage1();
        try
        {
            // A skipped video sends the player to Menu without recording the stage; the finally
            // block puts the static result back so later tests see finished videos.
            Advertisement.result = ShowResult.Skipped;
            Assert.StartsWith("== Menu | music: menu_music", Do("tap board_0_0", "tap board_0_0", "tap HintBtn"));
            Assert.Equal("false", PlayerPrefs.GetString("game00finished"));
        }
        finally
        {
            Advertisement.result = ShowResult.Finished;
        }
        // A video watched to the end records stage 1 as finished, which opens stage 2.
        Assert.Contains("S2Btn[open]", Do("tap PlayBtn", "tap board_0_0", "tap board_0_0", "tap HintBtn"));
        Assert.Equal("true", PlayerPrefs.GetString("game00finished"));
    }

    [Fact]
    public void TheFirstPlayOfStage1ShowsTheTutorialUntilOk()
    {
        Launch();
        Assert.Contains("TutorialTxt", Do("tap Title", "tap PlayBtn"));
        // While the tutorial shows, a tap on the board changes nothing.
        Assert.Contains("ZMZ\nMMM\nZMR\n", Do("tap board_1_0"));
        string screen = Do("tap OKBtn");
        Assert.DoesNotContain("TutorialTxt", screen);
        Assert.True(PlayerPrefs.HasKey("FirstTimePlay"));
        Assert.Contains("MMM\nMZM\nZMR\n", Do("tap board_1_0"));
        Assert.DoesNotContain("TutorialTxt", Do("tap ReplayBtn"));
    }

    [Fact]
    public void PauseTurnsCountingOfTapsOffAndOn()
    {
        Stage1();
        // While paused, a tap neither changes the board nor counts a step; a second PauseBtn tap
        // turns counting back on.
        string screen = Do("tap PauseBtn", "tap board_1_0");
        Assert.Contains("ZMZ\nMMM\nZMR\n", screen);
        Assert.Contains("5 Step left", screen);
        Assert.Contains("4 Step left", Do("tap PauseBtn", "tap board_1_0"));
    }

    [Fact]
    public void ReplayReloadsTheStageAndHomeGoesToMenu()
    {
        Stage1();
        // Replay rebuilds the same board with the full five steps, and the music carries on.
        string screen = Do("tap board_1_0", "tap ReplayBtn");
        Assert.StartsWith("== game01 | music: game_music", screen);
        Assert.Contains("5 Step left", screen);
        Assert.Contains("ZMZ\nMMM\nZMR\n", screen);
        Assert.StartsWith("== Menu | music: menu_music", Do("tap HomeBtn"));
    }
}
