/*
 * Runs the in-game screen: it slides the panel in from x 1280, loads both players' models and
 * names, zeroes the scores, then reveals the player panels and buttons one by one and picks the
 * first turn from the coin toss. A board reset clears the slots, pooled objects and platform, then
 * makes the same turn choice again. The back button stops both coroutines, restores the board and
 * returns to the menu. The animated entry and exit return early until Init has run. Hiding the
 * panel always puts its child elements back in the hidden, shrunk state that the reveal starts
 * from.
 */
#region

using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class UIGameHandler : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// Duration in seconds of the panel slide, both in and out; the reveal and pop-in tweens use
    /// buttonScaleTime instead.
    /// </summary>
    private readonly float tweenTime = 0.7f;
    private readonly float buttonScaleTime = 0.5f;
    private readonly float waitTime1 = 0.5f;
    private readonly float waitTime2 = 0.25f;

    [SerializeField] private UIPlayerModelHandler player1ModelHandler;
    [SerializeField] private UIPlayerModelHandler player2ModelHandler;

    [SerializeField] private RectTransform player1RectTransform;
    [SerializeField] private RectTransform player2RectTransform;

    [SerializeField] private GameObject backButton;
    [SerializeField] private GameObject resetButton;

    [SerializeField] private Text player1NameTextElement1;
    [SerializeField] private Text player1NameTextElement2;
    [SerializeField] private Text player1NameShadowTextElement;

    [SerializeField] private Text player2NameTextElement1;
    [SerializeField] private Text player2NameTextElement2;
    [SerializeField] private Text player2NameShadowTextElement;

    [SerializeField] private GameObject player1ArrowKey;
    [SerializeField] private GameObject player2ArrowKey;

    [SerializeField] private SpriteRenderer glowGround;

    [SerializeField] private Text player1ScoreText;
    [SerializeField] private Text player2ScoreText;

    private EPlayerType currentPlayer;
    /// <summary>
    /// Only x is ever written, so y and z keep their default 0 and the panel always sits level with
    /// its parent's origin.
    /// </summary>
    private Vector3 somePosition;

    /// <summary>
    /// Anchored x positions captured in Init; the reveal slides the player panels back to them, and
    /// ResetUIElements parks the panels 400 units to their right.
    /// </summary>
    private Vector3 player1ObjectStartPosition;
    private Vector3 player2ObjectStartPosition;

    private Coroutine coroutine;
    private Coroutine resetCoroutine;

    private WaitForSeconds waitForSeconds1;
    private WaitForSeconds waitForSeconds2;

    private bool isInitialized;

    private ScriptHandler scriptHandler;
    #endregion

    #region Setup
    public void Init(ScriptHandler sh)
    {
        // scriptHandler and both start positions must be set before OnExit, because hiding turns
        // off input through scriptHandler and offsets the player panels from the stored positions.
        scriptHandler = sh;

        player1ObjectStartPosition = player1RectTransform.anchoredPosition;
        player2ObjectStartPosition = player2RectTransform.anchoredPosition;

        waitForSeconds1 = new WaitForSeconds(waitTime1);
        waitForSeconds2 = new WaitForSeconds(waitTime2);

        OnExit();
        isInitialized = true;
    }

    public void OnEnter()
    {
        ShowUI();

        // Snaps the panel on screen with no tween; OnExitAnimation relies on this so its slide
        // starts from x 0.
        somePosition.x = 0;
        transform.localPosition = somePosition;
    }

    public void OnExit()
    {
        HideUI();

        somePosition.x = 1280;
        transform.localPosition = somePosition;
    }

    public void OnEnterAnimation()
    {
        if (!isInitialized) { return; }

        scriptHandler.PlayerHandler.Player1Score = 0;
        scriptHandler.PlayerHandler.Player2Score = 0;

        player1ModelHandler.ResetImages();
        player2ModelHandler.ResetImages();

        player1ModelHandler.EnableImages(scriptHandler.PlayerHandler.Player1Model);
        player2ModelHandler.EnableImages(scriptHandler.PlayerHandler.Player2Model);

        SetPlayer1Name(scriptHandler.PlayerHandler.Player1Name);
        SetPlayer2Name(scriptHandler.PlayerHandler.Player2Name);

        player1ScoreText.text = scriptHandler.PlayerHandler.Player1Score.ToString();
        player2ScoreText.text = scriptHandler.PlayerHandler.Player2Score.ToString();

        // OnExit hides the panel, parks it at x 1280 and resets its buttons and player panels;
        // ShowUI then reactivates it so the 0.7 second slide to x 0 is visible, and the reveal
        // starts only when the slide ends.
        OnExit();
        ShowUI();
        transform.DOLocalMoveX(0, tweenTime).SetEase(Ease.OutQuad).OnComplete(OnEnableAnimation);
    }

    public void OnExitAnimation()
    {
        if (!isInitialized) { return; }

        OnEnter();
        // From x 0 the panel slides to 1280, and HideUI runs on completion, which also resets the
        // child elements for the next entry.
        transform.DOLocalMoveX(1280, tweenTime).SetEase(Ease.OutQuad).OnComplete(HideUI);
    }

    public void ShowUI()
    {
        transform.gameObject.SetActive(true);
    }

    private void HideUI()
    {
        OnDisableAnimation();
        transform.gameObject.SetActive(false);
    }
    #endregion

    #region Button Callbacks
    public void OnClickBackButton()
    {
        // A running reset or entry sequence is stopped, so it cannot dim the glow or hand out a
        // turn after the board is reset.
        if (coroutine != null) { StopCoroutine(coroutine); }
        if (resetCoroutine != null) { StopCoroutine(resetCoroutine); }
        // Killing the glow tweens and fading to alpha 1 over zero seconds undoes a reset that was
        // stopped while the glow was dimmed to 0.7.
        glowGround.DOKill();
        glowGround.DOFade(1, 0);
        scriptHandler.ObjectPooler.ResetAnimation();
        scriptHandler.SlotHandler.ResetSlotHandler();
        scriptHandler.PlatformHandler.ResetAnimation();
        scriptHandler.InputHandler.ActiveInput = false;

        scriptHandler.AudioHandler.OnClickButton();
        scriptHandler.PlayerHandler.Player1Score = 0;
        scriptHandler.PlayerHandler.Player2Score = 0;

        // The game panel slides out to the right while the menu slides in and the camera moves to
        // its menu position.
        OnExitAnimation();
        scriptHandler.UIManager.UIMenuHandler.OnEnterAnimation();
        scriptHandler.CameraHandler.ManageCameraPosition(ECameraPosition.Menu);
    }
    #endregion

    #region Animations
    private void OnEnableAnimation()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutine = StartCoroutine(OnEnableUIAnimationSequenceEnumerator());
    }

    private IEnumerator OnEnableUIAnimationSequenceEnumerator()
    {
        // Order is player 2 panel, player 1 panel, back button, reset button, each started 0.25
        // seconds after the previous one; after the four waits the first turn is handed out 1
        // second after the slide-in ends.
        player2RectTransform.gameObject.SetActive(true);
        player2RectTransform.DOAnchorPosX(player2ObjectStartPosition.x, buttonScaleTime).SetEase(Ease.OutQuad);
        yield return waitForSeconds2;

        player1RectTransform.gameObject.SetActive(true);
        player1RectTransform.DOAnchorPosX(player1ObjectStartPosition.x, buttonScaleTime).SetEase(Ease.OutQuad);
        yield return waitForSeconds2;

        backButton.SetActive(true);
        backButton.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);
        yield return waitForSeconds2;

        resetButton.SetActive(true);
        resetButton.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);
        yield return waitForSeconds2;

        ResetPlayerTurn();

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    private void OnDisableAnimation()
    {
        ResetUIElements();
        HideUIElements();
    }

    private void HideUIElements()
    {
        resetButton.SetActive(false);
        backButton.SetActive(false);
        player2ArrowKey.SetActive(false);
        player1ArrowKey.SetActive(false);

        player1RectTransform.gameObject.SetActive(false);
        player2RectTransform.gameObject.SetActive(false);

        scriptHandler.InputHandler.ActiveInput = false;
    }

    private void ResetUIElements()
    {
        resetButton.transform.localScale = Vector3.zero;
        backButton.transform.localScale = Vector3.zero;
        player1ArrowKey.transform.localScale = Vector3.zero;
        player2ArrowKey.transform.localScale = Vector3.zero;

        // A zero-duration tween puts each player panel instantly 400 units right of its start x,
        // the point the reveal slides it back from.
        player1RectTransform.DOAnchorPosX(player1ObjectStartPosition.x + 400, 0).SetEase(Ease.Linear);
        player2RectTransform.DOAnchorPosX(player2ObjectStartPosition.x + 400, 0).SetEase(Ease.Linear);
    }
    #endregion

    #region UI Functionality
    public void SetPlayer1Name(string name)
    {
        // Two trailing spaces are appended, and the same string goes to all three text elements,
        // the shadow included; a null name becomes just the two spaces.
        name += "  ";
        player1NameTextElement1.text = name;
        player1NameTextElement2.text = name;
        player1NameShadowTextElement.text = name;
    }

    public void SetPlayer2Name(string name)
    {
        name += "  ";
        player2NameTextElement1.text = name;
        player2NameTextElement2.text = name;
        player2NameShadowTextElement.text = name;
    }

    public void ToggleArrowKey(EPlayerType playerType)
    {
        // Both arrows are hidden and shrunk to zero first, so at most one is shown;
        // EPlayerType.Null, or any value not matched below, leaves both hidden.
        player2ArrowKey.SetActive(false);
        player2ArrowKey.transform.localScale = Vector3.zero;

        player1ArrowKey.SetActive(false);
        player1ArrowKey.transform.localScale = Vector3.zero;

        if (playerType == EPlayerType.Player1)
        {
            player1ArrowKey.SetActive(true);
            player1ArrowKey.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);
        }
        else if (playerType == EPlayerType.AI || playerType == EPlayerType.Player2)
        {
            player2ArrowKey.SetActive(true);
            player2ArrowKey.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);
        }
    }

    public void ResetButton()
    {
        // Setting -1 makes ResetEnumerator skip drawing the slot line, so a button reset goes
        // straight to clearing the board; ResetFunction keeps the current line number and so may
        // draw it.
        scriptHandler.SlotHandler.SlotLineNumber = -1;

        scriptHandler.AudioHandler.OnClickButton();

        if (resetCoroutine != null)
        {
            StopCoroutine(resetCoroutine);
        }

        resetCoroutine = StartCoroutine(ResetEnumerator());
    }

    public void ResetFunction()
    {
        if (resetCoroutine != null)
        {
            StopCoroutine(resetCoroutine);
        }

        resetCoroutine = StartCoroutine(ResetEnumerator());
    }

    /// <summary>
    /// If a slot line is set, it is drawn first and the reset waits 0.8 s. Then the reset button
    /// and arrows are hidden, input is locked, and the glow dims to 0.7 while the pooled objects
    /// and platform play their exit. After 0.4 s the slots are cleared and the glow is restored;
    /// after 0.1 s the reset button pops back in, and 0.5 s later the next turn is chosen.
    /// </summary>
    private IEnumerator ResetEnumerator()
    {
        if (scriptHandler.SlotHandler.SlotLineNumber != -1)
        {
            scriptHandler.AudioHandler.OnDrawLine();
            scriptHandler.SlotHandler.DrawSlotLine();

            yield return new WaitForSeconds(0.8f);
        }

        scriptHandler.AudioHandler.OnChangePlatform();

        resetButton.SetActive(false);
        ToggleArrowKey(EPlayerType.Null);
        resetButton.transform.localScale = Vector3.zero;

        scriptHandler.InputHandler.ActiveInput = false;

        glowGround.DOFade(0.7f, 0.3f).SetEase(Ease.OutQuad);

        scriptHandler.ObjectPooler.PlayExitAnimation();
        scriptHandler.PlatformHandler.PlayExitAnimation();

        yield return new WaitForSeconds(0.4f);

        scriptHandler.SlotHandler.ResetSlotLines();
        scriptHandler.SlotHandler.ResetSlotHandler();

        glowGround.DOFade(1, 0.3f).SetEase(Ease.OutQuad);

        yield return new WaitForSeconds(0.1f);

        resetButton.SetActive(true);

        resetButton.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);
        yield return waitForSeconds1;

        ResetPlayerTurn();
    }

    public void ResetPlayerTurn()
    {
        // In single player, Tails gives the AI the first move and leaves input off; otherwise
        // player 1 starts with input on. In local play, Tails picks player 2 and input is turned
        // on either way. In any other mode CurrentPlayer is left as it was.
        if (scriptHandler.GameController.ModeType == EModeType.SinglePlayer)
        {
            if (scriptHandler.UIManager.UICoinTossHandler.Tails)
            {
                scriptHandler.PlayerHandler.CurrentPlayer = EPlayerType.AI;
                scriptHandler.SlotHandler.PerformeMoveAI();
            }
            else
            {
                scriptHandler.PlayerHandler.CurrentPlayer = EPlayerType.Player1;
                scriptHandler.InputHandler.ActiveInput = true;
            }
        }
        else if (scriptHandler.GameController.ModeType == EModeType.LocalPlayer)
        {
            if (scriptHandler.UIManager.UICoinTossHandler.Tails)
            {
                scriptHandler.PlayerHandler.CurrentPlayer = EPlayerType.Player2;
            }
            else
            {
                scriptHandler.PlayerHandler.CurrentPlayer = EPlayerType.Player1;
            }

            scriptHandler.InputHandler.ActiveInput = true;
        }

        ToggleArrowKey(scriptHandler.PlayerHandler.CurrentPlayer);
    }

    public void UpdatePlayer1Score()
    {
        // The stored score is incremented first, so the text always shows the new value.
        scriptHandler.PlayerHandler.Player1Score++;
        player1ScoreText.text = scriptHandler.PlayerHandler.Player1Score.ToString();
    }

    public void UpdatePlayer2Score()
    {
        scriptHandler.PlayerHandler.Player2Score++;
        player2ScoreText.text = scriptHandler.PlayerHandler.Player2Score.ToString();
    }
    #endregion
}
