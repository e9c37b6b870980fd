/*
 * Drives the options panel through GameScene the way a player would, and checks what should last:
 * typed names, volume sliders, contact buttons and page navigation. Several tests call
 * Play.Start(newFolder: false) a second time to start again on the same data folder, so saved
 * values are read back and compared. Two helpers check that only one options page is on screen and
 * collect the URLs a button press prints.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionsJobsTests
{
    /// <summary>
    /// Passes only when the options panel is the one in view and, of the three pages, exactly the
    /// given page is on screen. The message names any page whose visibility is wrong.
    /// </summary>
    private static void OnlyPageShown(GameScene scene, GameObject page)
    {
        Assert.Same(scene.OptionsPanel, scene.PanelInView());
        foreach (GameObject other in new[] { scene.NamesPage, scene.AudioPage, scene.ContactPage })
            Assert.True(scene.OnScreen(other) == (other == page), other.name + " on screen: " + scene.OnScreen(other));
    }

    /// <summary>
    /// Captures everything printed while the button is pressed, trims each line and keeps only
    /// lines starting with "[OpenURL]". Comparing against a one-item array therefore also proves no
    /// second URL was opened.
    /// </summary>
    private static string[] UrlsOpened(GameScene scene, string button) =>
        Play.Printed(() => scene.Press(button)).Split('\n').Select(line => line.Trim())
            .Where(line => line.StartsWith("[OpenURL]")).ToArray();

    [Fact]
    public void Job10_TypedNamesAreSavedAndShownOnTheSideCoinTossAndGameScreens()
    {
        GameScene scene = Play.Start();
        Play.Press(scene, "Options");
        Assert.True(scene.Type(1, "ann"));
        Assert.True(scene.Type(2, "bob"));

        // Names typed in lower case must come back from storage in upper case after the restart.
        // The presses that follow walk the side and coin-toss screens to the game panel, checking
        // that each screen shows the names.
        scene = Play.Start(newFolder: false);
        Assert.Equal("ANN", scene.ScriptHandler.StorageSystem.data.Player1Name);
        Assert.Equal("BOB", scene.ScriptHandler.StorageSystem.data.Player2Name);
        Play.Press(scene, "Play", "With A Friend");
        Assert.Contains("ANN", scene.Screen());
        Play.Press(scene, "Continue");
        Assert.Contains("BOB", scene.Screen());
        Play.Press(scene, "Continue");
        Assert.Contains("ANN", scene.Screen());
        Assert.Contains("BOB", scene.Screen());
        Play.Press(scene, "Toss");
        Assert.Same(scene.GamePanel, scene.PanelInView());
        Assert.Contains("ANN", scene.Screen());
        Assert.Contains("BOB", scene.Screen());
    }

    [Fact]
    public void Job11_SlidersSetTheVolumesAtOnceAndLeavingByAnArrowSavesThem()
    {
        GameScene scene = Play.Start();
        Play.Press(scene, "Options", "Right");
        Assert.True(scene.SetSlider("music", 0.7f));
        Assert.Equal(0.7f, scene.MusicSource.volume);
        Assert.True(scene.SetSlider("effects", 0.3f));
        Assert.Equal(0.3f, scene.EffectsSource.volume);
        Assert.Equal(0.7f, scene.MusicSource.volume);
        // Leaving the audio page by Left must save. On the next start the music volume is stored
        // and the effects source is already at 0.3. The second round proves that leaving by Right
        // saves too.
        Play.Press(scene, "Left");

        scene = Play.Start(newFolder: false);
        Assert.Equal(0.7f, scene.ScriptHandler.StorageSystem.data.MusicVolume);
        Assert.Equal(0.3f, scene.EffectsSource.volume);
        Play.Press(scene, "Options", "Right");
        Assert.True(scene.SetSlider("effects", 0.9f));
        Play.Press(scene, "Right");

        scene = Play.Start(newFolder: false);
        Assert.Equal(0.9f, scene.ScriptHandler.StorageSystem.data.SfxVolume);
        Assert.Equal(0.9f, scene.EffectsSource.volume);
    }

    [Fact]
    public void Job12_ContactButtonsOpenTheMailAndInstagramUrls()
    {
        GameScene scene = Play.Start();
        Play.Press(scene, "Options", "Left");
        Assert.Equal(new[] { "[OpenURL] mailto:support@gamestudio.example?subject=Tic%20Tac%20Toe" }, UrlsOpened(scene, "Mail"));
        Assert.Equal(new[] { "[OpenURL] instagram://user?username=gamestudio.example" }, UrlsOpened(scene, "Instagram"));
    }

    [Fact]
    public void Job13_OptionPagesGoRoundBothWaysAndBackSavesAndReturnsToTheMenu()
    {
        GameScene scene = Play.Start();
        Play.Press(scene, "Options");
        OnlyPageShown(scene, scene.NamesPage);
        // Right goes Names → Audio → Contact → Names and Left goes the other way, so the two loops
        // check that the pages wrap round at both ends.
        foreach (GameObject page in new[] { scene.AudioPage, scene.ContactPage, scene.NamesPage })
        {
            Play.Press(scene, "Right");
            OnlyPageShown(scene, page);
        }
        foreach (GameObject page in new[] { scene.ContactPage, scene.AudioPage, scene.NamesPage })
        {
            Play.Press(scene, "Left");
            OnlyPageShown(scene, page);
        }

        Play.Press(scene, "Right");
        Assert.True(scene.SetSlider("music", 0.6f));
        // Back must save as well as return to the menu: the music value set just before is read
        // from a fresh start.
        Play.Press(scene, "Back");
        Assert.Same(scene.MenuPanel, scene.PanelInView());
        Assert.False(scene.OnScreen(scene.OptionsPanel));
        Assert.Contains("[Options]", scene.Screen());
        Assert.Equal(0.6f, Play.Start(newFolder: false).ScriptHandler.StorageSystem.data.MusicVolume);
    }

    [Fact]
    public void TypedNamesAreUpperCasedWithRunsOfWhiteSpaceCutToOneSpace()
    {
        GameScene scene = Play.Start();
        Play.Press(scene, "Options");
        // A run of spaces and tabs collapses to one space, so "ann \t lee" becomes "ANN LEE".
        Assert.True(scene.Type(1, "ann \t lee"));
        Assert.True(scene.Type(2, "bob    ray"));
        Assert.Equal("ANN LEE", scene.NameFields[0].text);
        Assert.Equal("BOB RAY", scene.NameFields[1].text);
        Assert.Equal("ANN LEE", scene.ScriptHandler.StorageSystem.data.Player1Name);
        Assert.Equal("BOB RAY", scene.ScriptHandler.StorageSystem.data.Player2Name);
    }

    [Fact]
    public void ABlankNameFallsBackToTheSavedOne()
    {
        GameScene scene = Play.Start();
        Play.Press(scene, "Options");
        Assert.True(scene.Type(2, "bob"));
        // Player 1 was never named, so the empty entry shows the default "PLAYER 1". Player 2's
        // spaces-only entry keeps the saved "BOB", and storage still holds it after a restart.
        Assert.True(scene.Type(1, ""));
        Assert.True(scene.Type(2, "   "));
        Assert.Equal("PLAYER 1", scene.NameFields[0].text);
        Assert.Equal("BOB", scene.NameFields[1].text);
        Assert.Equal("BOB", Play.Start(newFolder: false).ScriptHandler.StorageSystem.data.Player2Name);
    }
}
