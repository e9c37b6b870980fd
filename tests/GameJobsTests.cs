/*
 * Plays rounds end to end through a GameScene made by Play.Start with a fixed seed. Each round is
 * driven by pressing buttons by their label and clicking board slots numbered 1 to 9, row by row
 * from the top left. It then checks the text board, the screen text, the scale of pieces and win
 * lines, the board's position and the handlers' state. The seeds decide the coin toss, and the
 * move lists below rely on the starter each seed gives.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameJobsTests
{
    /// <summary>
    /// Checks the toss result right after the presses, so a seed that stops giving the expected
    /// starter fails here rather than partway through a move list that assumes it.
    /// </summary>
    private static GameScene Game(int seed, bool tails, params string[] presses)
    {
        GameScene scene = Play.Start(seed);
        scene.Press(presses);
        Assert.Equal(tails, scene.ScriptHandler.UIManager.UICoinTossHandler.Tails);
        return scene;
    }

    /// <summary>
    /// Clicks the slots in order and calls Settle after each one. It fails with the slot number
    /// when ClickSlot reports that the click did not land.
    /// </summary>
    private static void Click(GameScene scene, params int[] slots)
    {
        foreach (int slot in slots)
        {
            Assert.True(scene.ClickSlot(slot), "slot " + slot + " is off screen");
            scene.Settle();
        }
    }

    /// <summary>
    /// True when one screen line holds the name followed by a space and the "&lt;- turn" marker, so
    /// the name has to end there as a whole word.
    /// </summary>
    private static bool TurnShownFor(GameScene scene, string name)
    {
        return scene.Screen().Split('\n').Any(line => line.Contains(name + " ") && line.Contains("<- turn"));
    }

    /// <summary>
    /// Rows count from 1. Board() is three lines of X, O or '.', so Row(scene, 1) is slots 1 to 3.
    /// </summary>
    private static string Row(GameScene scene, int row) => scene.Board().Split('\n')[row - 1];

    /// <summary>
    /// 0 means no win line is showing, since an undrawn line keeps an x scale of 0.
    /// </summary>
    private static float WidestLine(GameScene scene) => scene.SlotLines.Max(line => line.transform.localScale.x);

    [Fact]
    public void AgainstTheAI_YourChosenPieceGrowsOnTheSlotAndTheAIAnswers()
    {
        GameScene scene = Game(3, false, "Play", "With AI", "Right", "Continue", "Toss"); // seed 3: O chosen, heads

        // Slot 5 is the centre, index 4 of the flattened board. The piece starts below half size
        // and must reach full scale within 0.4 s.
        Assert.True(scene.ClickSlot(5));
        GameObject piece = scene.ScriptHandler.ObjectPooler.poolDictionary["PlayerO"].Single(p => p.activeSelf);
        Assert.Equal("....O....", scene.Board().Replace("\n", ""));
        Assert.True(piece.transform.localScale.x < 0.5f);
        Engine.Run(0.4f);
        Assert.Equal(1f, piece.transform.localScale.x, 2);
        // The turn marker has already moved to the AI before Settle lets it answer.
        Assert.True(TurnShownFor(scene, "AI"), scene.Screen());

        // After Settle the AI has placed exactly one X, and the centre O is untouched.
        scene.Settle();
        string board = scene.Board().Replace("\n", "");
        Assert.Equal('O', board[4]);
        Assert.Equal(1, board.Count(c => c == 'X'));
        Assert.Equal(1, board.Count(c => c == 'O'));
        Assert.True(TurnShownFor(scene, "PLAYER 1"), scene.Screen());
    }

    [Fact]
    public void WithAFriend_PiecesAlternateAndTheArrowFollowsTheTurn()
    {
        GameScene scene = Game(2, false, "Play", "With A Friend", "Continue", "Continue", "Toss"); // seed 2: heads

        // With heads PLAYER 1 starts, and on the default side that player is X.
        Click(scene, 1);
        Assert.Equal("X..", Row(scene, 1));
        Assert.True(TurnShownFor(scene, "PLAYER 2"), scene.Screen());
        Assert.False(TurnShownFor(scene, "PLAYER 1"));

        Click(scene, 2);
        Assert.Equal("XO.", Row(scene, 1));
        Assert.True(TurnShownFor(scene, "PLAYER 1"), scene.Screen());
        Assert.False(TurnShownFor(scene, "PLAYER 2"));

        Click(scene, 3);
        Assert.Equal("XOX", Row(scene, 1));
    }

    [Fact]
    public void RoundEnd_AWinScoresDrawsItsLineAndTheWinnerStarts_ATieDrawsNoLine()
    {
        GameScene scene = Game(1, true, "Play", "With A Friend", "Continue", "Continue", "Toss"); // seed 1: tails, O starts
        // These moves put O at 4, X at 1, O at 5, X at 2 and O at 7. Slot 3 then completes X's top
        // row for PLAYER 1, and its line is SlotLines[0], the only line allowed to grow.
        Click(scene, 4, 1, 5, 2, 7);

        Assert.True(scene.ClickSlot(3));
        float lineWidth = 0, boardLeft = 0;
        // Over 300 frames the line must reach full width, and the board must slide left past -10
        // and come back to 0 with the slots cleared.
        for (int frame = 0; frame < 300; frame++)
        {
            Engine.Step();
            lineWidth = Math.Max(lineWidth, scene.SlotLines[0].transform.localScale.x);
            Assert.Equal(0f, scene.SlotLines.Skip(1).Max(line => line.transform.localScale.x));
            boardLeft = Math.Min(boardLeft, scene.BoardRoot.transform.position.x);
        }
        Assert.Equal(1f, lineWidth, 2);
        Assert.True(boardLeft < -10, "the board did not slide away");
        Assert.Equal(0f, scene.BoardRoot.transform.position.x);
        Assert.Equal("...\n...\n...", scene.Board());
        Assert.Contains("PLAYER 1  score 1", scene.Screen());
        Assert.Contains("PLAYER 2  score 0", scene.Screen());
        Assert.True(TurnShownFor(scene, "PLAYER 1"), scene.Screen());

        // With PLAYER 1 starting as the winner, this fills X O X / X O O / O X X. No row, column
        // or diagonal matches, so it is a tie: no line grows and the scores stay 1 to 0.
        Click(scene, 1, 2, 3, 5, 4, 7, 8, 6);
        Assert.True(scene.ClickSlot(9));
        boardLeft = 0;
        for (int frame = 0; frame < 300; frame++)
        {
            Engine.Step();
            Assert.Equal(0f, WidestLine(scene));
            boardLeft = Math.Min(boardLeft, scene.BoardRoot.transform.position.x);
        }
        Assert.True(boardLeft < -10, "the board did not slide away");
        Assert.Equal("...\n...\n...", scene.Board());
        Assert.Contains("PLAYER 1  score 1", scene.Screen());
        Assert.Contains("PLAYER 2  score 0", scene.Screen());
    }

    [Fact]
    public void GameButtons_ResetRestartsTheRoundWithoutLineOrScore_BackClearsAllAndGoesToTheMenu()
    {
        GameScene scene = Game(2, false, "Play", "With A Friend", "Continue", "Continue", "Toss"); // seed 2: heads
        // X at 1, 2 and 3 wins the first round. The seventh click, slot 7, lands in the next
        // round, so Reset clears a board that is already in play.
        Click(scene, 1, 4, 2, 5, 3, 7);

        string printed = Play.Printed(() =>
        {
            Assert.True(scene.Press("Reset"));
            for (int frame = 0; frame < 300; frame++)
            {
                Engine.Step();
                Assert.Equal(0f, WidestLine(scene));
            }
        });
        // Reset must not draw a win line, though it still plays the platform change sound. The
        // score from the earlier win survives, and the next piece placed is X.
        Assert.DoesNotContain("DrawLine", printed);
        Assert.Contains("PlatformChange", printed);
        Assert.Equal("...\n...\n...", scene.Board());
        Assert.Contains("PLAYER 1  score 1", scene.Screen());
        Assert.Contains("PLAYER 2  score 0", scene.Screen());
        Click(scene, 2);
        Assert.Equal(".X.", Row(scene, 1));

        // Back zeroes both scores and returns to the menu, with the camera back at the menu's
        // position and size.
        Play.Press(scene, "Back");
        Assert.Equal("...\n...\n...", scene.Board());
        Assert.Equal(0, scene.ScriptHandler.PlayerHandler.Player1Score);
        Assert.Equal(0, scene.ScriptHandler.PlayerHandler.Player2Score);
        Assert.Same(scene.MenuPanel, scene.PanelInView());
        Assert.Equal(new Vector3(-30, 5, 10), scene.Camera.transform.position);
        Assert.Equal(5f, scene.Camera.orthographicSize);
    }

    [Fact]
    public void GameButtons_BackWhileTheRoundStartsOrResetsStopsItThere()
    {
        GameScene scene = Play.Start(2);
        Play.Press(scene, "Play", "With AI", "Continue");
        Assert.True(scene.Press("Toss"));
        // Steps at most 500 frames until the game panel is in view with its Back button, and so
        // catches the moment the AI is about to open the round.
        for (int frame = 0; frame < 500 && !(scene.PanelInView() == scene.GamePanel && scene.Screen().Contains("[Back]")); frame++)
            Engine.Step();
        Assert.True(scene.ScriptHandler.UIManager.UICoinTossHandler.Tails); // seed 2: tails, the AI starts
        Play.Press(scene, "Back");
        // Back at that point leaves the board empty and input switched off.
        Assert.Equal("...\n...\n...", scene.Board());
        Assert.False(scene.ScriptHandler.InputHandler.ActiveInput);

        foreach (float wait in new[] { 0.5f, 1.2f }) // Back before the round-end reset dims the glow, and while it does
        {
            scene = Game(1, true, "Play", "With A Friend", "Continue", "Continue", "Toss"); // seed 1: tails, O starts
            // O at 4, X at 1, O at 5 and X at 2; slot 6 then gives O the middle row and starts the
            // round-end reset that the loop interrupts.
            Click(scene, 4, 1, 5, 2);
            Assert.True(scene.ClickSlot(6));
            Engine.Run(wait);
            Play.Press(scene, "Back");
            // After Back the glow must be fully opaque again and the board back at x = 0,
            // whichever stage of the reset was running.
            Assert.Equal(1f, scene.Glow.color.a);
            Assert.Equal(0f, scene.BoardRoot.transform.position.x);
        }
    }

    [Theory]
    [InlineData("...22.111", EVictoryType.Player1)]
    [InlineData("1.21.21..", EVictoryType.Player1)]
    [InlineData("12..12..1", EVictoryType.Player1)]
    [InlineData("11.222.1.", EVictoryType.Player2)]
    [InlineData("1.21.2.12", EVictoryType.Player2)]
    [InlineData("112.2.21.", EVictoryType.Player2)]
    [InlineData("121122211", EVictoryType.Tie)]
    [InlineData("121.2....", EVictoryType.Null)]
    public void CheckVectory_FindsEachPlayersRowColumnAndDiagonal_ATieAndAnOpenBoard(string board, EVictoryType expected)
    {
        // Sets the slots' owners directly, without clicks, so CheckVectory is judged on the slot
        // array alone. The strings list slots row by row: '1' is Player1, '2' is Player2 and '.'
        // is empty. For example "12..12..1" gives Player1 indices 0, 4 and 8, the main diagonal.
        GameScene scene = Play.Start();
        for (int i = 0; i < 9; i++)
            scene.Slots[i].PlayerType = board[i] == '1' ? EPlayerType.Player1 : board[i] == '2' ? EPlayerType.Player2 : EPlayerType.Null;

        Assert.Equal(expected, scene.ScriptHandler.SlotHandler.CheckVectory(scene.Slots));
    }

    [Fact]
    public void TheAI_BlocksYourLinesAndTakesItsWinOverABlock()
    {
        GameScene scene = Game(1, false, "Play", "With AI", "Continue", "Toss"); // seed 1: heads, you are X
        // After the centre X the AI takes slot 1.
        Click(scene, 5);
        Assert.Equal("O..\n.X.\n...", scene.Board());

        // X at 2 and 5 threatens column 2, so the AI takes 8. Then X at 3 and 5 threatens the
        // 3-5-7 diagonal, so the AI takes 7.
        Click(scene, 2);
        Assert.Equal("OX.\n.X.\n.O.", scene.Board());
        Click(scene, 3);
        Assert.Equal("OXX\n.X.\nOO.", scene.Board());

        // X at 4 blocks O's column 1 and threatens 4-5-6. The AI has 7 and 8, so it takes 9 and
        // wins instead of blocking 6; after 1 s the bottom row shows OOO before the round resets.
        Assert.True(scene.ClickSlot(4));
        Engine.Run(1f);
        Assert.Equal("OXX\nXX.\nOOO", scene.Board());
        scene.Settle();
        Assert.Contains("AI  score 1", scene.Screen());
    }

    [Fact]
    public void TheAI_ATakenSlotIsRefusedAndTheTurnStays()
    {
        GameScene scene = Game(1, false, "Play", "With AI", "Continue", "Toss"); // seed 1: heads, you are X
        Click(scene, 5);
        string board = scene.Board();

        // Slot 1 already holds the AI's O. The click lands but is refused: no click sound, an
        // unchanged board, and the turn stays with Player1.
        string printed = Play.Printed(() => Click(scene, 1));
        Assert.Contains("[Log] Slot Data already assigned. Choose other slot.", printed);
        Assert.DoesNotContain("PlatformClick", printed);
        Assert.Equal(board, scene.Board());
        Assert.Equal(EPlayerType.Player1, scene.ScriptHandler.PlayerHandler.CurrentPlayer);
        Assert.True(TurnShownFor(scene, "PLAYER 1"), scene.Screen());

        Click(scene, 9);
        // Index 10 of Board() is slot 9, because each row takes 4 characters with its newline.
        Assert.Equal('X', scene.Board()[10]);
    }
}
