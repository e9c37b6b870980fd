/*
 * Covers start-up and the menus up to the first move. It checks that saved settings are loaded,
 * the camera snaps into place and the menu comes in piece by piece. It then checks that each
 * button opens the right panel and records the right player data, and that the coin toss picks the
 * starter. Tests that need saved data first save through one Play.Start and then start again with
 * newFolder: false so the same data folder is read back. Panels are identified with PanelInView,
 * and the text with Screen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuJobsTests
{
    /// <summary>
    /// Trims every line so that checks can compare a whole line, such as "ANN", exactly.
    /// </summary>
    private static List<string> Lines(GameScene scene) =>
        scene.Screen().Split('\n').Select(line => line.Trim()).ToList();

    /// <summary>
    /// Matches a line that holds only X or O, possibly flanked by the [Left] and [Right] buttons.
    /// Multiline mode makes ^ and $ apply to each line. It gives null when no such line is shown,
    /// for example while no side panel is visible.
    /// </summary>
    private static string ShownSide(GameScene scene)
    {
        Match side = Regex.Match(scene.Screen(), @"^\s*(?:\[Left\]\s+)?([XO])(?:\s+\[Right\])?\s*$", RegexOptions.Multiline);
        return side.Success ? side.Groups[1].Value : null;
    }

    /// <summary>
    /// Like ShownSide, but fails with the whole screen printed when no side is shown.
    /// </summary>
    private static string Side(GameScene scene) =>
        ShownSide(scene) ?? throw new Xunit.Sdk.XunitException("no side shown:\n" + scene.Screen());

    /// <summary>
    /// Compares within a distance of 0.001, because positions and Euler angles come out of float
    /// and quaternion arithmetic and are rarely exact.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", was " + actual);

    /// <summary>
    /// Any player number other than 1 reads Player 2's model, type and name.
    /// </summary>
    private static void Recorded(GameScene scene, int player, string model, EPlayerType type, string name)
    {
        PlayerHandler players = scene.ScriptHandler.PlayerHandler;
        Assert.Equal(model, player == 1 ? players.Player1Model : players.Player2Model);
        Assert.Equal(type, player == 1 ? players.Player1Type : players.Player2Type);
        Assert.Equal(name, player == 1 ? players.Player1Name : players.Player2Name);
    }

    private static GameScene StartWithSavedNames(string player1, string player2)
    {
        // The first start only writes the names to a new data folder; the second one reads them
        // back from that folder.
        StorageSystem storage = Play.Start().ScriptHandler.StorageSystem;
        storage.data.Player1Name = player1;
        storage.data.Player2Name = player2;
        storage.SaveData();
        return Play.Start(newFolder: false);
    }

    [Fact]
    public void Job1_StartLoadsSavedSettingsSnapsTheCameraAndBringsInTheMenuInOrder()
    {
        StorageSystem storage = Play.Start().ScriptHandler.StorageSystem;
        storage.data.Player1Name = "ANN";
        storage.data.MusicVolume = 0.3f;
        storage.data.SfxVolume = 0.6f;
        storage.SaveData();

        // Seeds Random and builds the scene by hand, then moves the camera away before Load, so
        // the checks below prove that Load itself snaps it back.
        UnityEngine.Random.InitState(1);
        GameScene scene = GameScene.Build();
        scene.Camera.transform.position = Vector3.zero;
        scene.Camera.transform.eulerAngles = Vector3.zero;
        scene.Camera.orthographicSize = 9;
        scene.Load();

        // Load puts the camera straight back, before any frame has run: from the origin, angles 0
        // and size 9 to (-30, 5, 10), angles (30, 45, 0) and size 5.
        Near(new Vector3(-30, 5, 10), scene.Camera.transform.position);
        Near(new Vector3(30, 45, 0), scene.Camera.transform.eulerAngles);
        Assert.Equal(5f, scene.Camera.orthographicSize);
        Assert.Equal(0.3f, scene.MusicSource.volume);
        Assert.Equal(0.6f, scene.EffectsSource.volume);
        Assert.Equal("ANN", scene.NameFields[0].text);

        // The sizes the four flowers must grow to. Before the first frame they, the mask and the
        // play platform are still collapsed.
        float[] flowerScales = { 1f, 0.8f, 1.2f, 0.9f };
        Assert.All(scene.Flowers, flower => Assert.Equal(0f, flower.transform.localScale.x));
        Assert.True(scene.Mask.transform.localScale.x < 0.5f, "mask " + scene.Mask.transform.localScale);
        Assert.Equal(0f, scene.PlayPlatform.transform.localScale.x);

        string[] menu = { "TIC TAC TOE", "[Play]", "[Options]", "[Exit]" };
        int[] shownAt = { -1, -1, -1, -1 };
        // Records the first frame on which each menu text appears. The strict order check below
        // means each one appears on a later frame than the one before it, not all together.
        for (int frame = 0; frame < 250; frame++)
        {
            Engine.Step();
            string screen = scene.Screen();
            for (int i = 0; i < menu.Length; i++)
                if (shownAt[i] < 0 && screen.Contains(menu[i]))
                    shownAt[i] = frame;
        }
        Assert.All(shownAt, frame => Assert.True(frame >= 0, string.Join(", ", shownAt)));
        Assert.True(shownAt[0] < shownAt[1] && shownAt[1] < shownAt[2] && shownAt[2] < shownAt[3], string.Join(", ", shownAt));
        Assert.Same(scene.MenuPanel, scene.PanelInView());
        // After 250 frames the mask is at 3, each flower at its own size and the platform at 2.5.
        Near(Vector3.one * 3, scene.Mask.transform.localScale);
        for (int i = 0; i < flowerScales.Length; i++)
            Near(Vector3.one * flowerScales[i], scene.Flowers[i].transform.localScale);
        Near(Vector3.one * 2.5f, scene.PlayPlatform.transform.localScale);
    }

    [Fact]
    public void Job2_MainMenuButtonsOpenTheModeScreenTheNamesPageOrQuit()
    {
        // Each case starts a new scene, so no press depends on a panel left over from another
        // case.
        GameScene scene = Play.Start();
        Play.Press(scene, "Play");
        Assert.Same(scene.ModePanel, scene.PanelInView());
        Assert.False(scene.OnScreen(scene.MenuPanel));
        Assert.Contains("[With AI]", scene.Screen());

        scene = Play.Start();
        Play.Press(scene, "Options");
        Assert.Same(scene.OptionsPanel, scene.PanelInView());
        Assert.False(scene.OnScreen(scene.MenuPanel));
        // Options opens on the names page, with the audio and contact pages hidden.
        Assert.True(scene.OnScreen(scene.NamesPage));
        Assert.False(scene.OnScreen(scene.AudioPage) || scene.OnScreen(scene.ContactPage));

        scene = Play.Start();
        Assert.True(scene.Press("Exit"));
        // Engine.QuitRequested is the flag that the stub's Application.Quit sets.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Job3_ModeScreenSetsTheModeAndOpensItsSideScreenOrGoesBack()
    {
        GameScene scene = Play.Start();
        Play.Press(scene, "Play", "With AI");
        Assert.Equal(EModeType.SinglePlayer, scene.ScriptHandler.GameController.ModeType);
        Assert.Same(scene.SidePanelSP, scene.PanelInView());
        Assert.False(scene.OnScreen(scene.ModePanel));

        scene = Play.Start();
        Play.Press(scene, "Play", "With A Friend");
        Assert.Equal(EModeType.LocalPlayer, scene.ScriptHandler.GameController.ModeType);
        Assert.Same(scene.SidePanelLP1, scene.PanelInView());
        Assert.False(scene.OnScreen(scene.ModePanel));

        scene = Play.Start();
        Play.Press(scene, "Play", "Back");
        Assert.Same(scene.MenuPanel, scene.PanelInView());
        Assert.False(scene.OnScreen(scene.ModePanel));
        Assert.Contains("[Play]", scene.Screen());
    }

    [Fact]
    public void Job4_SideScreensFlipRecordAndNavigate()
    {
        // The names are saved in lower case. The side panel shows them in upper case but records
        // them as typed.
        GameScene scene = StartWithSavedNames("ann", "bob");
        Play.Press(scene, "Play", "With A Friend");
        Assert.Contains("ANN", Lines(scene));
        Play.Press(scene, "Back");
        Assert.Same(scene.ModePanel, scene.PanelInView());

        Play.Press(scene, "With A Friend");
        // The side starts at X; Right switches to O and Left back to X.
        Assert.Equal("X", Side(scene));
        Play.Press(scene, "Right");
        Assert.Equal("O", Side(scene));
        Play.Press(scene, "Left");
        Assert.Equal("X", Side(scene));
        Play.Press(scene, "Right", "Continue");
        Assert.Same(scene.SidePanelLP2, scene.PanelInView());
        Assert.Contains("BOB", Lines(scene));
        // Player 1's choice is recorded by the time the second side panel is showing.
        Recorded(scene, 1, "PlayerO", EPlayerType.Player1, "ann");

        Play.Press(scene, "Back");
        Assert.Same(scene.SidePanelLP1, scene.PanelInView());
        // Continuing again without an arrow records PlayerX, so the O picked before Back is not
        // kept.
        Play.Press(scene, "Continue", "Continue");
        Assert.Same(scene.CoinTossPanel, scene.PanelInView());
        Recorded(scene, 1, "PlayerX", EPlayerType.Player1, "ann");
        Recorded(scene, 2, "PlayerO", EPlayerType.Player2, "bob");

        // Starts again on the same folder, so the names saved above are still there. With the AI,
        // Player 2 takes the other piece, the AI type and the name "AI".
        scene = Play.Start(newFolder: false);
        Play.Press(scene, "Play", "With AI", "Back");
        Assert.Same(scene.ModePanel, scene.PanelInView());
        Play.Press(scene, "With AI", "Right");
        Assert.Equal("O", Side(scene));
        Play.Press(scene, "Continue");
        Assert.Same(scene.CoinTossPanel, scene.PanelInView());
        Recorded(scene, 1, "PlayerO", EPlayerType.Player1, "ann");
        Recorded(scene, 2, "PlayerX", EPlayerType.AI, "AI");
    }

    [Fact]
    public void Job5_CoinTossPicksTheStarterAndGoesOnToTheGame()
    {
        // The four runs must yield four distinct (friend, tails) pairs. That holds only if seeds 1
        // and 2 give different coin results in each mode.
        var seen = new HashSet<(bool, bool)>();
        foreach ((int seed, bool friend) in new[] { (1, false), (2, false), (1, true), (2, true) })
        {
            GameScene scene = Play.Start(seed);
            Play.Press(scene, "Play", friend ? "With A Friend" : "With AI", "Continue");
            if (friend)
                Play.Press(scene, "Continue");
            // Back from the coin toss returns to the last side panel, and Continue comes straight
            // back to the toss.
            Play.Press(scene, "Back");
            Assert.Same(friend ? scene.SidePanelLP2 : scene.SidePanelSP, scene.PanelInView());
            Play.Press(scene, "Continue");
            Assert.Same(scene.CoinTossPanel, scene.PanelInView());
            string second = friend ? "PLAYER 2" : "AI";
            Assert.Contains("PLAYER 1", Lines(scene));
            Assert.Contains(second, Lines(scene));

            // The largest x scale seen on any coin particle during 110 frames after Toss.
            float burst = 0;
            string printed = Play.Printed(() =>
            {
                Assert.True(scene.Press("Toss"));
                for (int frame = 0; frame < 110; frame++)
                {
                    Engine.Step();
                    for (int i = 0; i < scene.CoinParticles.transform.childCount; i++)
                        burst = System.Math.Max(burst, scene.CoinParticles.transform.GetChild(i).localScale.x);
                }
            });
            bool tails = scene.ScriptHandler.UIManager.UICoinTossHandler.Tails;
            seen.Add((friend, tails));
            Assert.Contains("[Sound] CoinLand", printed);
            Assert.True(burst > 0.5f, "the coin particles did not burst");
            Assert.Contains("coin: " + (tails ? "tails" : "heads"), Lines(scene));
            // Tails gives the first turn to the second player, heads to PLAYER 1, and only one of
            // them carries the marker.
            Assert.Contains((tails ? second : "PLAYER 1") + "  <- turn", Lines(scene));
            Assert.DoesNotContain((tails ? "PLAYER 1" : second) + "  <- turn", Lines(scene));

            scene.Settle();
            Assert.Same(scene.GamePanel, scene.PanelInView());
            Near(new Vector3(-10, 5, -10), scene.Camera.transform.position);
            Assert.Equal(3.7f, scene.Camera.orthographicSize, 3);
            // In a game with the AI after tails, the AI has already placed its piece. Substring(6)
            // drops "Player" from the model, so "PlayerX" gives "X"; otherwise the board is empty.
            string aiPiece = tails && !friend ? scene.ScriptHandler.PlayerHandler.Player2Model.Substring(6) : "";
            Assert.Equal(aiPiece, scene.Board().Replace("\n", "").Replace(".", ""));
            // The AI has already moved by the time of this check, so in AI mode it is always
            // Player1's turn; with a friend, tails gives Player2.
            EPlayerType next = friend && tails ? EPlayerType.Player2 : EPlayerType.Player1;
            Assert.Equal(next, scene.ScriptHandler.PlayerHandler.CurrentPlayer);
        }
        Assert.Equal(4, seen.Count);
    }

    [Fact]
    public void CoinToss_EnteredAgainWhileItsBackSlideRunsStaysOnScreen()
    {
        GameScene scene = Play.Start();
        Play.Press(scene, "Play", "With AI", "Continue");
        // Calls the continue handler directly, 0.3 s into the slide back, so the two slides
        // overlap. After Settle the coin toss must still be the panel in view.
        Assert.True(scene.Press("Back"));
        Engine.Run(0.3f);
        scene.ScriptHandler.UIManager.UISideHandlerSP.OnClickContinueButtonSP();
        scene.Settle();
        Assert.Same(scene.CoinTossPanel, scene.PanelInView());
        Assert.Contains("[Toss]", scene.Screen());
    }

    [Fact]
    public void PlayerTwoIsNeverOfferedPlayerOnesSide()
    {
        foreach (string player1Side in new[] { "O", "X" })
        {
            string other = player1Side == "O" ? "X" : "O";
            GameScene scene = Play.Start();
            Play.Press(scene, "Play", "With A Friend");
            // Player 1 picks X by default or O with Right before continuing.
            if (player1Side == "O")
                Play.Press(scene, "Right");
            Assert.Equal(player1Side, Side(scene));
            Assert.True(scene.Press("Continue"));
            var offered = new HashSet<string>();
            // Records every side shown on Player 2's panel while it slides in over 300 frames, so
            // even one frame showing Player 1's side fails the test.
            for (int frame = 0; frame < 300; frame++)
            {
                Engine.Step();
                if (scene.PanelInView() == scene.SidePanelLP2 && ShownSide(scene) != null)
                    offered.Add(ShownSide(scene));
            }
            Assert.Equal(new[] { other }, offered);
            // No arrow press, however many or in whichever direction, can change Player 2's side.
            foreach (string arrow in new[] { "Left", "Right", "Right" })
            {
                Play.Press(scene, arrow);
                Assert.Equal(other, Side(scene));
            }
            Play.Press(scene, "Continue");
            Assert.Equal("Player" + player1Side, scene.ScriptHandler.PlayerHandler.Player1Model);
            Assert.Equal("Player" + other, scene.ScriptHandler.PlayerHandler.Player2Model);
        }
    }
}
