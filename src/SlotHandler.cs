/*
 * Runs a board game over a list of Slot components. SpawnObject places a pooled marker in a
 * 1-based slot, locks input and scales the marker in. When that tween finishes, OnTweenComplete
 * checks the board and either scores the round or passes the turn to the other side. CheckVectory
 * scans the configured winning lines and reports a winner, a tie, or Null for a game still in
 * progress. In single-player mode the AI answers each Player1 move through PerformeMoveAI, which
 * runs a minimax search (MinTurn and MaxTurn) directly on the live slot list, temporarily filling
 * and clearing empty slots.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SlotHandler : MonoBehaviour
{
    /// <summary>
    /// Board cells in order: index i holds slot number i + 1, since SpawnObject and CheckVectory
    /// both subtract 1 from a slot number to index this list.
    /// </summary>
    [SerializeField]
    private List<Slot> slotHandler = new List<Slot>();
    [SerializeField]
    private List<SlotSet> slotSets = new List<SlotSet>();
    [SerializeField]
    private List<GameObject> slotLines = new List<GameObject>();

    private readonly float objectStartPositionY;
    /// <summary>
    /// Local y at which every spawned marker is placed.
    /// </summary>
    private readonly float objectEndPositionY = -2.36f;
    private readonly float tweenTime = 0.3f;
    private readonly Ease easeType = Ease.OutBack;

    private string objectTag;

    private SlotData resultSlot;

    /// <summary>
    /// Together with victoryType, currentPlayerType and lastPlayerType, this is scratch state
    /// written by CheckVectory; the minimax search calls it at every node, so these fields only
    /// reflect the last board checked.
    /// </summary>
    private int slotNumber;

    private EVictoryType victoryType;
    private EPlayerType currentPlayerType = EPlayerType.Player1;
    private EPlayerType lastPlayerType;

    /// <summary>
    /// Set by the first successful SpawnObject after Init or a reset; while false, PerformeMoveAI
    /// picks a random slot instead of searching.
    /// </summary>
    private bool firstTurnOver;

    private Vector3 objectPosition;
    private Vector3 slotLineScale = Vector3.one;

    /// <summary>
    /// Marker spawned most recently, kept so a reset can kill its scale tween before the completion
    /// callback starts a new turn.
    /// </summary>
    private GameObject go;

    /// <summary>
    /// Index of the winning line in slotSets and slotLines, or -1 after a tie so DrawSlotLine draws
    /// nothing.
    /// </summary>
    private int slotLineNumber;
    public int SlotLineNumber { get => slotLineNumber; set => slotLineNumber = value; }

    private bool isInitialized;
    private ScriptHandler scriptHandler;

    /// <summary>
    /// SpawnObject and ResetSlotHandler return early until this has run.
    /// </summary>
    public void Init(ScriptHandler sh)
    {
        scriptHandler = sh;
        firstTurnOver = false;
        isInitialized = true;
    }

    /// <summary>
    /// DOKill without completing stops the pending marker tween, so OnTweenComplete does not fire
    /// on the emptied board. The method then empties every slot, collapses all lines and returns
    /// both marker kinds to the pool.
    /// </summary>
    public void ResetSlotHandler()
    {
        if (!isInitialized) return;
        firstTurnOver = false;
        if (go != null)
        {
            go.transform.DOKill();
            go = null;
        }
        for (int i = 0; i < slotHandler.Count; i++)
            slotHandler[i].PlayerType = EPlayerType.Null;
        ResetSlotLines();
        scriptHandler.ObjectPooler.DeactiveAllObjectFromPool("PlayerO");
        scriptHandler.ObjectPooler.DeactiveAllObjectFromPool("PlayerX");
    }

    public void ResetSlotLines()
    {
        for (int i = 0; i < slotLines.Count; i++)
        {
            // Collapses each line to zero width on x while y and z stay at 1, so DrawSlotLine can
            // grow it back along x alone.
            slotLineScale.x = 0.0f;
            slotLines[i].transform.localScale = slotLineScale;
        }
    }

    /// <summary>
    /// slotNumber is 1-based, so 5 addresses slotHandler[4]. An occupied slot or a Null player only
    /// logs and returns, leaving input and turn unchanged.
    /// </summary>
    public void SpawnObject(int slotNumber, EPlayerType currentPlayer)
    {
        if (!isInitialized) return;
        if (slotHandler[slotNumber - 1].PlayerType != EPlayerType.Null)
        {
            Debug.Log("Slot Data already assigned. Choose other slot.");
            return;
        }

        if (currentPlayer == EPlayerType.Null)
        {
            Debug.Log("Player Data Type not assigned");
            return;
        }

        firstTurnOver = true;
        // Input stays off until OnTweenComplete hands the turn back, so no second move can land
        // while the marker animates.
        scriptHandler.InputHandler.ActiveInput = false;

        objectPosition = slotHandler[slotNumber - 1].transform.localPosition;
        // Only Player1 and Player2 choose a model tag and claim the slot; the AI places its marks
        // as Player2 (see PerformeMoveAI).
        switch (true)
        {
            case bool _ when (currentPlayer == EPlayerType.Player1):
                {
                    objectTag = scriptHandler.PlayerHandler.Player1Model;
                    slotHandler[slotNumber - 1].PlayerType = EPlayerType.Player1;
                    break;
                }
            case bool _ when (currentPlayer == EPlayerType.Player2):
                {
                    objectTag = scriptHandler.PlayerHandler.Player2Model;
                    slotHandler[slotNumber - 1].PlayerType = EPlayerType.Player2;
                    break;
                }
        }
        objectPosition.y = objectStartPositionY;
        objectPosition.y = objectEndPositionY;
        // The marker is spawned at zero scale and grows to full size over 0.3 s with OutBack; the
        // turn logic runs only once that tween completes.
        go = scriptHandler.ObjectPooler.SpawnFromPool(objectTag, objectPosition, Vector3.zero);
        go.transform.localScale = Vector3.zero;
        go.transform
        .DOScale(Vector3.one, tweenTime)
        .SetEase(easeType)
        .OnComplete(() =>
        {
            OnTweenComplete(currentPlayer);
        });
        scriptHandler.AudioHandler.OnClickPlatform();
    }

    /// <summary>
    /// Walks each set and breaks at the first slot whose owner differs from the one before. If the
    /// last slot is reached still matching, it records the set index and the winner, and no further
    /// sets are checked. With no winner, the result is Tie when every slot is filled and Null
    /// otherwise, which callers read as a game still running.
    /// </summary>
    public EVictoryType CheckVectory(List<Slot> board)
    {
        victoryType = EVictoryType.Null;
        lastPlayerType = EPlayerType.Null;
        for (int j = 0; j < slotSets.Count; j++)
        {
            if (victoryType != EVictoryType.Null) break;
            for (int i = 0; i < slotSets[j].SlotTypes.Count; i++)
            {
                // SlotTypes values are 1-based slot numbers, so subtracting 1 gives the board
                // index.
                slotNumber = (int) slotSets[j].SlotTypes[i] - 1;
                if (i == 0)
                    lastPlayerType = board[slotNumber].PlayerType;

                currentPlayerType = board[slotNumber].PlayerType;
                if (lastPlayerType == currentPlayerType && i == slotSets[j].SlotTypes.Count - 1)
                {
                    slotLineNumber = j;
                    // The cast maps by numeric value, so the winning player type becomes the
                    // victory type with the same underlying number.
                    victoryType = (EVictoryType) currentPlayerType;
                }
                else if (lastPlayerType != currentPlayerType)
                    break;

                lastPlayerType = currentPlayerType;
            }
        }

        if (victoryType == EVictoryType.Null)
        {
            victoryType = EVictoryType.Tie;
            for (int i = 0; i < board.Count; i++)
            {
                if (board[i].PlayerType == EPlayerType.Null)
                {
                    victoryType = EVictoryType.Null;
                    break;
                }
            }
        }
        return victoryType;
    }

    /// <summary>
    /// The AI plays as Player2, the minimizing side. Before any move it takes a random slot;
    /// Random.Range with int arguments excludes its upper bound, so this yields 1 to
    /// slotHandler.Count - 1. Otherwise MinTurn searches the live board from depth 0, and the
    /// chosen slot goes through SpawnObject, which starts the next tween cycle.
    /// </summary>
    public void PerformeMoveAI()
    {
        if (firstTurnOver)
            resultSlot = MinTurn(slotHandler, EPlayerType.Player2, EPlayerType.Player1, 0);
        else
            resultSlot = new SlotData((ESlotType)Random.Range(1, slotHandler.Count), 0);

        scriptHandler.SlotHandler.SpawnObject((int) resultSlot.SlotType, EPlayerType.Player2);
    }

    /// <summary>
    /// Scores a finished board from Player1's side. A Player1 win at depth 2 gives 10 - 2 = 8, a
    /// Player2 win at depth 2 gives -8, and a tie gives 0. Subtracting depth favours quicker wins:
    /// for the minimizer, a Player2 win at depth 1 (-9) beats one at depth 3 (-7).
    /// </summary>
    private int GetScore(List<Slot> board, int depth)
    {
        victoryType = CheckVectory(board);

        if (victoryType == EVictoryType.Player1)
            return 10 - depth;

        if (victoryType == EVictoryType.Player2)
            return depth - 10;

        return 0;
    }

    /// <summary>
    /// On a finished board this returns only the score. Otherwise it tries each empty slot for
    /// playerType, asks MinTurn for the reply and keeps the slot with the highest score. The strict
    /// comparison keeps the first slot when scores are equal.
    /// </summary>
    private SlotData MaxTurn(List<Slot> board, EPlayerType playerType, EPlayerType otherPlayer, int depth)
    {
        victoryType = CheckVectory(board);

        if (victoryType != EVictoryType.Null)
            return new SlotData(ESlotType.Null, GetScore(board, depth));

        SlotData _highestScoreOption = new SlotData(ESlotType.Null, int.MinValue);

        for (int i = 0; i < board.Count; i++)
        {
            if (board[i].PlayerType == EPlayerType.Null)
            {
                // The board is mutated in place, so each trial mark must be cleared after the
                // recursive call; at the root this board is slotHandler itself.
                board[i].PlayerType = playerType;
                SlotData _tempResult = MinTurn(board, otherPlayer, playerType, depth + 1);
                if (_tempResult.Score > _highestScoreOption.Score)
                {
                    _highestScoreOption.Score = _tempResult.Score;
                    _highestScoreOption.SlotType = board[i].SlotType;
                }
                board[i].PlayerType = EPlayerType.Null;
            }
        }
        return _highestScoreOption;
    }

    /// <summary>
    /// Mirror of MaxTurn that keeps the lowest score; it is called at the root for the AI, so its
    /// SlotType is the AI's move.
    /// </summary>
    private SlotData MinTurn(List<Slot> board, EPlayerType playerType, EPlayerType otherPlayer, int depth)
    {
        victoryType = CheckVectory(board);

        if (victoryType != EVictoryType.Null)
            return new SlotData(ESlotType.Null, GetScore(board, depth));

        SlotData _lowestScoreOption = new SlotData(ESlotType.Null, int.MaxValue);

        for (int i = 0; i < board.Count; i++)
        {
            if (board[i].PlayerType == EPlayerType.Null)
            {
                board[i].PlayerType = playerType;
                SlotData _tempResult = MaxTurn(board, otherPlayer, playerType, depth + 1);
                if (_tempResult.Score < _lowestScoreOption.Score)
                {
                    _lowestScoreOption.Score = _tempResult.Score;
                    _lowestScoreOption.SlotType = board[i].SlotType;
                }
                board[i].PlayerType = EPlayerType.Null;
            }
        }
        return _lowestScoreOption;
    }

    /// <summary>
    /// On a decided board, a Player1 win sets Tails false, a Player2 or AI win sets it true, and a
    /// tie sets slotLineNumber to -1; then ResetFunction takes over. Otherwise the turn passes. In
    /// single-player, a Player1 move triggers the AI at once while input stays locked, and any
    /// other mover returns input to Player1. In local play, input reopens and the turn alternates.
    /// </summary>
    private void OnTweenComplete(EPlayerType playerType)
    {
        victoryType = CheckVectory(slotHandler);
        if (victoryType != EVictoryType.Null)
        {
            switch (victoryType)
            {
                case EVictoryType.Player1:
                    {
                        scriptHandler.UIManager.UIGameHandler.UpdatePlayer1Score();
                        scriptHandler.UIManager.UICoinTossHandler.Tails = false;
                        break;
                    }
                case EVictoryType.Player2:
                case EVictoryType.AI:
                    {
                        scriptHandler.UIManager.UIGameHandler.UpdatePlayer2Score();
                        scriptHandler.UIManager.UICoinTossHandler.Tails = true;
                        break;
                    }
                default:
                    {
                        slotLineNumber = -1;
                        break;
                    }
            }
            scriptHandler.UIManager.UIGameHandler.ResetFunction();
            return;
        }

        if (scriptHandler.GameController.ModeType == EModeType.SinglePlayer)
        {
            switch (playerType)
            {
                case EPlayerType.Player1:
                    {
                        // The AI's SpawnObject starts its own tween, whose completion comes back
                        // here with Player2 and takes the default branch.
                        PerformeMoveAI();
                        scriptHandler.PlayerHandler.CurrentPlayer = EPlayerType.AI;
                        scriptHandler.UIManager.UIGameHandler.ToggleArrowKey(EPlayerType.AI);
                        break;
                    }
                default:
                    {
                        scriptHandler.InputHandler.ActiveInput = true;
                        scriptHandler.PlayerHandler.CurrentPlayer = EPlayerType.Player1;
                        scriptHandler.UIManager.UIGameHandler.ToggleArrowKey(EPlayerType.Player1);
                        break;
                    }
            }
        }
        else if (scriptHandler.GameController.ModeType == EModeType.LocalPlayer)
        {
            scriptHandler.InputHandler.ActiveInput = true;
            switch (playerType)
            {
                case EPlayerType.Player1:
                    {
                        scriptHandler.PlayerHandler.CurrentPlayer = EPlayerType.Player2;
                        scriptHandler.UIManager.UIGameHandler.ToggleArrowKey(EPlayerType.Player2);
                        break;
                    }
                case EPlayerType.Player2:
                    {
                        scriptHandler.PlayerHandler.CurrentPlayer = EPlayerType.Player1;
                        scriptHandler.UIManager.UIGameHandler.ToggleArrowKey(EPlayerType.Player1);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Collapses every line, then grows only the winning one to full width over 0.3 s.
    /// </summary>
    public void DrawSlotLine()
    {
        ResetSlotLines();
        if (SlotLineNumber != -1)
        {
            slotLines[SlotLineNumber].transform.gameObject.SetActive(true);
            slotLines[SlotLineNumber].transform.DOScaleX(1f, tweenTime).SetEase(Ease.Linear);
        }
    }
}

/// <summary>
/// One winning line's slot numbers, editable in the Inspector.
/// </summary>
[System.Serializable]
public class SlotSet
{
    [SerializeField]
    private List<ESlotType> slotTypes = new List<ESlotType>();
    public List<ESlotType> SlotTypes => slotTypes;
}
