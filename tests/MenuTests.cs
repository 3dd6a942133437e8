/*
 * Runs the game from the splash with Play and checks the menu scenes: how long the splash stays,
 * what the title shows and clears, where the title buttons lead, how the credits scroll, what the
 * game over menu shows and where Retry goes. It also checks how the start reports command lines it
 * cannot carry out. Most checks read show's printed lines, the loaded level's name or the saved
 * preferences.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Session
{
    [Fact]
    public void SplashShowsForItsTimeThenLoadsTheTitle()
    {
        // The splash is still up at 4.9 s and the title is up at 5.0 s.
        var output = Play("wait 4.9", "show", "wait 0.1", "show");
        Assert.Equal(new[] { "scene Splash", "scene Title Screen" }, output.Split('\n').Where(l => l.StartsWith("scene")));
    }

    [Fact]
    public void TitleShowsTheHighScoreAndClearsTheScore()
    {
        PlayerPrefs.SetInt("Highscore", 42);
        PlayerPrefs.SetInt("Score", 7);
        // The saved 42 shows on the Highscore text, and the saved score 7 is cleared to 0.
        Assert.Contains("Highscore (0, 100) text \"42\"", Play("wait 5.1", "show"));
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void TitleButtonsLoadTheirScenesAndTheMusicStartsOnce()
    {
        // LoadPage gets everything after the first space, spaces included, and the start prints it
        // on an open line.
        var output = Play("wait 5.1", "TitleScreen.GoToCredits", "wait 0.1", "show", "TitleScreen.GoBack", "wait 0.1", "show",
            "TitleScreen.LoadPage https://example.com/more games");
        Assert.Contains("scene Credits", output);
        Assert.Equal("Title Screen", Application.loadedLevelName);
        Assert.Contains("open https://example.com/more games", output);
        // Loading the title twice still leaves one Background Music object.
        Assert.Single(Engine.Live(), g => g.name == "Background Music");
    }

    [Fact]
    public void CreditsScrollHoldAndWrap()
    {
        // Each Play restarts from the splash, so the three runs keep the same timing: 1 s of
        // credits scrolls the text to 40 to 60.
        Play("wait 5", "TitleScreen.GoToCredits", "wait 1");
        var scrolled = At("Credits Text").y;
        Assert.InRange(scrolled, 40, 60);
        // TriggerScroll true holds the text at its height after the first second.
        Play("wait 5", "TitleScreen.GoToCredits", "wait 1", "TitleScreen.TriggerScroll true", "wait 1");
        Assert.Equal(scrolled, At("Credits Text").y);
        // After 14 s the text has wrapped back down to between 0 and 30.
        Play("wait 5", "TitleScreen.GoToCredits", "wait 14");
        Assert.InRange(At("Credits Text").y, 0, 30);
    }

    [Fact]
    public void GameOverMenuShowsTheSavedValuesAndRetriesTheSavedLevel()
    {
        PlayerPrefs.SetInt("Score", 35);
        PlayerPrefs.SetInt("Highscore", 90);
        PlayerPrefs.SetInt("Coins", 170);
        PlayerPrefs.SetInt("New Highscore", 1);
        PlayerPrefs.SetString("Level", "Credits");
        Play();
        // The menu is loaded straight over the splash, and two frames pass before its texts are
        // read.
        Application.LoadLevel("Game Over Menu");
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("Your Score: 35", GameObject.Find("Score").GetComponent<Text>().text);
        Assert.Equal("90", GameObject.Find("Highscore").GetComponent<Text>().text);
        Assert.Equal("170", GameObject.Find("Coins").GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find("New Highscore"));
        // Showing the menu resets both Score and New Highscore to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Score") + PlayerPrefs.GetInt("New Highscore"));
        // Retry loads the level saved as Level, here Credits, not a fixed stage.
        GameObject.Find("Canvas").GetComponent<GameOverMenu>().Retry();
        Engine.Frame();
        Assert.Equal("Credits", Application.loadedLevelName);
        GameObject.Find("Canvas").GetComponent<TitleScreen>().GoBack();
        Engine.Frame();
        Assert.Equal("Title Screen", Application.loadedLevelName);
    }

    [Fact]
    public void StartReportsALineItCannotCarryOutAndGoesOn()
    {
        // An unknown command, a missing script and a missing method each print a message, and the
        // later lines still run.
        var output = Play("dance", "Nobody.Move", "Splash.Jump", "wait 5.1", "show");
        Assert.Contains("unknown command: dance", output);
        Assert.Contains("can't carry out \"Nobody.Move\": no script Nobody", output);
        Assert.Contains("can't carry out \"Splash.Jump\": no method Jump", output);
        Assert.Contains("scene Title Screen", output);
    }
}
