/*
 * Drives a coin-toss panel that picks one of two players. It slides the panel and coin in, then
 * brings in the player cards, back button and coin one after another, flips the coin on request,
 * and slides everything out toward the game or back to the side-selection screen. Init must run
 * first: it records the start positions that every later slide returns to and parks the panel
 * off-screen, and both animation entry points do nothing until it has run. Panel placement is
 * shared through the somePosition fields and CurrentDirection. One coroutine field holds whichever
 * reveal or toss sequence is running, and each new one stops the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UICoinTossHandler : MonoBehaviour
{
    [SerializeField] private CoinParticleEffect coinParticleEffect;
    [SerializeField] private GameObject coinObject;
    [SerializeField] private GameObject coinShadowObject;
    [SerializeField] private GameObject tossObject;
    [SerializeField] private GameObject backButton;

    [SerializeField] private RectTransform player1RectTransform;
    [SerializeField] private RectTransform player2RectTransform;

    [SerializeField] private GameObject player1ArrowKey;
    [SerializeField] private GameObject player2ArrowKey;

    [SerializeField] private Text player1NameTextElement1;
    [SerializeField] private Text player1NameTextElement2;
    [SerializeField] private Text player1NameShadowTextElement;

    [SerializeField] private Text player2NameTextElement1;
    [SerializeField] private Text player2NameTextElement2;
    [SerializeField] private Text player2NameShadowTextElement;

    [SerializeField] private Text tossTextElement;
    [SerializeField] private Text tossTextShadowElement;

    [SerializeField] private SpriteRenderer coinShadowSpriteRenderer;

    [SerializeField] private GameObject tossButton;

    /// <summary>
    /// Duration in seconds of the panel and coin slides and of each half of the flip, so the flip
    /// spins for twice this, 1.4 s.
    /// </summary>
    private readonly float tweenTime = 0.7f;
    private readonly float nameScaleTime = 0.5f;
    private readonly float buttonScaleTime = 0.5f;
    /// <summary>
    /// Init caches these as WaitForSeconds objects so the coroutines reuse them. waitTime2 is the
    /// 0.25 s stagger of the reveal sequence.
    /// </summary>
    private readonly float waitTime1 = 0.5f;
    private readonly float waitTime2 = 0.25f;

    /// <summary>
    /// Result of the last toss, set in TossEnumerator. True shows player 2's arrow and lands the
    /// coin at 180 degrees; false shows player 1's arrow.
    /// </summary>
    private bool isTails;
    public bool Tails { get => isTails; set => isTails = value; }

    /// <summary>
    /// Panel local position target. Only x is ever written, so y and z stay zero: x is 0 when shown
    /// and 1280 or -1350 when parked off-screen.
    /// </summary>
    private Vector3 somePosition;
    /// <summary>
    /// Coin and shadow targets. SetExitPoint overwrites only x and z, so y keeps whatever the last
    /// OnEnter copied from the start position.
    /// </summary>
    private Vector3 somePositionCoin;
    private Vector3 startPositionCoin;
    private Vector3 player1ObjectStartPosition;
    private Vector3 player2ObjectStartPosition;
    private Vector3 somePositionCoinShadow;
    private Vector3 startPositionCoinShadow;
    private Coroutine coroutine;
    private WaitForSeconds waitForSeconds1;
    private WaitForSeconds waitForSeconds2;

    private Vector3 startRotation;
    private Vector3 endRotation;
    private int randomValue;
    /// <summary>
    /// Holds the rise-and-fall of the flip so that a new toss or an exit can kill it mid-air.
    /// </summary>
    private Sequence sequence;

    /// <summary>
    /// Side the panel leaves toward. OnEnterAnimation first parks the panel at this exit point, so
    /// it also sets the side the next entry slides in from.
    /// </summary>
    private EDirection currentDirection;
    public EDirection CurrentDirection { get => currentDirection; set => currentDirection = value; }
    private bool isInitialized;

    private ScriptHandler scriptHandler;

    /// <summary>
    /// The positions captured here become the on-screen layout, so Init has to run while the panel
    /// and coin are still at their designed places, before OnExit moves them.
    /// </summary>
    public void Init(ScriptHandler sh)
    {
        CurrentDirection = EDirection.Right;

        player1ObjectStartPosition = player1RectTransform.anchoredPosition;
        player2ObjectStartPosition = player2RectTransform.anchoredPosition;

        startPositionCoin = coinObject.transform.position;
        startPositionCoinShadow = coinShadowObject.transform.position;

        scriptHandler = sh;

        waitForSeconds1 = new WaitForSeconds(waitTime1);
        waitForSeconds2 = new WaitForSeconds(waitTime2);

        // Direction was just set to Right, so this parks the panel at x 1280 and hides it.
        OnExit();

        isInitialized = true;
    }

    /// <summary>
    /// Snaps the panel, coin and shadow back to their on-screen positions with no tween.
    /// </summary>
    public void OnEnter()
    {
        ShowUI();
        somePosition.x = 0;
        somePositionCoin = startPositionCoin;
        somePositionCoinShadow = startPositionCoinShadow;

        transform.localPosition = somePosition;
        coinObject.transform.position = somePositionCoin;
        coinShadowObject.transform.position = somePositionCoinShadow;
    }

    /// <summary>
    /// Only writes the target fields; callers apply them. Right puts the coin at x 0, z 0 and the
    /// panel at x 1280. Left puts the coin at x -40, z 40 and the panel at x -1350. Any other
    /// direction leaves the previous targets as they were.
    /// </summary>
    private void SetExitPoint()
    {
        if (CurrentDirection == EDirection.Right)
        {
            somePositionCoin.x = 0;
            somePositionCoin.z = 0;
            somePositionCoinShadow.x = 0;
            somePositionCoinShadow.z = 0;
            somePosition.x = 1280;
        }
        else if(CurrentDirection == EDirection.Left)
        {
            somePositionCoin.x = -40;
            somePositionCoin.z = 40;
            somePositionCoinShadow.x = -40;
            somePositionCoinShadow.z = 40;
            somePosition.x = -1350;
        }
    }

    /// <summary>
    /// Instant form of the exit: hides and resets the children, then jumps to the exit point
    /// without animating.
    /// </summary>
    public void OnExit()
    {
        HideUI();
        SetExitPoint();

        transform.localPosition = somePosition;
        coinObject.transform.position = somePositionCoin;
        coinShadowObject.transform.position = somePositionCoinShadow;
    }

    public void OnEnterAnimation()
    {
        if (!isInitialized)
            return;

        SetPlayer1Name(scriptHandler.PlayerHandler.Player1Name);
        SetPlayer2Name(scriptHandler.PlayerHandler.Player2Name);

        coinParticleEffect.ResetEffect();
        // A running exit slide is stopped first, so its HideUI cannot hide the panel entered here.
        transform.DOKill();
        // Starting from the exit point makes the panel slide in from the side it last left toward.
        // OnExit also resets the children to their hidden start state, and ShowUI then reactivates
        // only the root.
        OnExit();
        ShowUI();

        coinObject.transform.DOMove(startPositionCoin, tweenTime).SetEase(Ease.OutQuad);
        coinShadowObject.transform.DOMove(startPositionCoinShadow, tweenTime).SetEase(Ease.OutQuad);
        // The staggered reveal starts only when the 0.7 s slide to x 0 has finished.
        transform.DOLocalMoveX(0, tweenTime).SetEase(Ease.OutQuad).OnComplete(OnEnableAnimation);
    }

    public void OnExitAnimation()
    {
        if (!isInitialized)
            return;

        // Stops any reveal or toss sequence still running, so it cannot reactivate elements or
        // trigger the continue step while the panel is leaving.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        sequence.Kill();

        coinObject.transform.DOKill();
        // Snapping to the on-screen layout first makes every exit start from the centre, even
        // after an interrupted entry. SetExitPoint then keeps the coin's start y in the exit
        // target.
        OnEnter();
        SetExitPoint();

        coinObject.transform.DOMove(somePositionCoin, tweenTime).SetEase(Ease.OutQuad);
        coinShadowObject.transform.DOMove(somePositionCoinShadow, tweenTime).SetEase(Ease.OutQuad);
        // HideUI runs only once the slide completes, which resets the children and deactivates the
        // panel after it is off-screen.
        transform.DOLocalMove(somePosition, tweenTime).SetEase(Ease.OutQuad).OnComplete(HideUI);
    }

    public void ShowUI()
    {
        transform.gameObject.SetActive(true);
    }
    /// <summary>
    /// Resets the children before deactivating the root, so the next reveal starts from zero scales
    /// and offset cards.
    /// </summary>
    private void HideUI()
    {
        OnDisableAnimation();
        transform.gameObject.SetActive(false);
    }

    public void OnClickBackButton()
    {
        scriptHandler.AudioHandler.OnClickButton();
        // Right sends the panel back out the way it came in from the side screen. Which side
        // screen enters depends on the game mode, and other modes get none.
        CurrentDirection = EDirection.Right;
        OnExitAnimation();
        if (scriptHandler.GameController.ModeType == EModeType.SinglePlayer)
            scriptHandler.UIManager.UISideHandlerSP.OnEnterAnimation();
        else if (scriptHandler.GameController.ModeType == EModeType.LocalPlayer)
            scriptHandler.UIManager.UISideHandlerLP2.OnEnterAnimation();
    }

    /// <summary>
    /// TossEnumerator calls this after the result is shown. It exits left and starts the game
    /// screen, the camera move and the platform entry alongside the slide.
    /// </summary>
    private void OnClickContinueButton()
    {
        CurrentDirection = EDirection.Left;
        OnExitAnimation();
        scriptHandler.UIManager.UIGameHandler.OnEnterAnimation();
        scriptHandler.CameraHandler.ManageCameraPosition(ECameraPosition.Game);
        scriptHandler.PlatformHandler.OnEnterAnimationPlatform();
    }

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

    /// <summary>
    /// Each step starts one tween and waits 0.25 s, so player 2, player 1, the back button, the
    /// toss-text fade and the coin appear over 1.25 s before the toss button. The cards slide from
    /// the +400 x offset set in ResetUIElements back to their recorded x, and the scales grow from
    /// the zero set there.
    /// </summary>
    private IEnumerator OnEnableUIAnimationSequenceEnumerator()
    {
        player2RectTransform.gameObject.SetActive(true);
        player2RectTransform.DOAnchorPosX(player2ObjectStartPosition.x, buttonScaleTime).SetEase(Ease.OutQuad);
        yield return waitForSeconds2;
        player1RectTransform.gameObject.SetActive(true);
        player1RectTransform.DOAnchorPosX(player1ObjectStartPosition.x, buttonScaleTime).SetEase(Ease.OutQuad);
        yield return waitForSeconds2;
        backButton.SetActive(true);
        backButton.transform.DOScale(1f, buttonScaleTime).SetEase(Ease.OutBack);
        yield return waitForSeconds2;
        tossTextElement.DOFade(0, nameScaleTime).SetEase(Ease.OutQuad);
        tossTextShadowElement.DOFade(0, nameScaleTime).SetEase(Ease.OutQuad);
        yield return waitForSeconds2;
        coinObject.SetActive(true);
        coinShadowObject.SetActive(true);
        // Coin and shadow grow to different final scales, 0.7 and 0.3, with an overshooting ease.
        coinObject.transform.DOScale(Vector3.one * 0.7f, buttonScaleTime).SetEase(Ease.OutBack);
        coinShadowObject.transform.DOScale(Vector3.one * 0.3f, buttonScaleTime).SetEase(Ease.OutBack);
        yield return waitForSeconds2;

        tossButton.SetActive(true);

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    /// <summary>
    /// HideUIElements switches tossObject off, and it is switched back on here at unit scale and
    /// zero local position, so it stays active while the rest is hidden.
    /// </summary>
    private void OnDisableAnimation()
    {
        ResetUIElements();
        HideUIElements();
        tossObject.SetActive(true);
        tossObject.transform.localScale = Vector3.one;
        tossObject.transform.localPosition = Vector3.zero;
    }

    private void HideUIElements()
    {
        tossButton.SetActive(false);
        player2ArrowKey.SetActive(false);
        player1ArrowKey.SetActive(false);
        tossObject.SetActive(false);
        coinObject.SetActive(false);
        coinShadowObject.SetActive(false);
        tossObject.SetActive(false);
        player1RectTransform.gameObject.SetActive(false);
        player2RectTransform.gameObject.SetActive(false);
        backButton.SetActive(false);
    }

    private void ResetUIElements()
    {
        tossTextElement.color = scriptHandler.ColorHandler.ButtonOrange;
        // Zero-duration fades set alpha at once: the text fully opaque, its shadow at 0.21.
        tossTextElement.DOFade(1, 0);
        tossTextShadowElement.DOFade(0.21f, 0);
        player1ArrowKey.transform.localScale = Vector3.zero;
        player2ArrowKey.transform.localScale = Vector3.zero;
        coinObject.transform.localScale = Vector3.zero;
        coinObject.transform.localEulerAngles = Vector3.zero;
        coinShadowObject.transform.localScale = Vector3.zero;
        // A zero-duration tween moves each player card 400 units right of its recorded x at once,
        // and the reveal later slides it back.
        player1RectTransform.DOAnchorPosX(player1ObjectStartPosition.x + 400f, 0).SetEase(Ease.Linear);
        player2RectTransform.DOAnchorPosX(player2ObjectStartPosition.x + 400f, 0).SetEase(Ease.Linear);
        backButton.transform.localScale = Vector3.zero;
    }
    #endregion

    #region  External Methods
    public void SetPlayer1Name(string name)
    {
        player1NameTextElement1.text = name;
        player1NameTextElement2.text = name;
        player1NameShadowTextElement.text = name;
    }
    public void SetPlayer2Name(string name)
    {
        player2NameTextElement1.text = name;
        player2NameTextElement2.text = name;
        player2NameShadowTextElement.text = name;
    }

    /// <summary>
    /// randomValue is 6 or 7, because integer Random.Range excludes its upper bound. Tails always
    /// gives 13 half-turns (6 adds 7, 7 adds 6), so endRotation.z is -2340, which lands at 180
    /// degrees. Otherwise 6 becomes 12 and 7 becomes 14, giving -2160 or -2520, and both land at 0
    /// degrees.
    /// </summary>
    public void DoCoinFlip(bool tail)
    {
        if (sequence != null)
            sequence.Kill();
        sequence = null;

        randomValue = UnityEngine.Random.Range(6, 8);
        startRotation.z = randomValue;

        if (tail)
        {
            if (randomValue % 2 == 0)
                randomValue += 7;
            else
                randomValue += 6;
        }
        else
        {
            if (randomValue % 2 == 0)
                randomValue += 6;
            else
                randomValue += 7;
        }

        endRotation.z = -180 * randomValue;

        // FastBeyond360 turns through every full rotation instead of the shortest path. The 1.4 s
        // spin matches the two 0.7 s halves of the sequence below.
        coinObject.transform.DORotate(endRotation, tweenTime * 2f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);

        sequence = DOTween.Sequence();
        // The coin rises 5 units while its shadow fades to 0.05 alpha, then falls back to its
        // start y as the shadow returns to 0.3. Landing fires OnTossComplete.
        sequence.Append(coinObject.transform.DOMoveY(startPositionCoin.y + 5, tweenTime).SetEase(Ease.OutQuad));
        sequence.Join(coinShadowSpriteRenderer.DOFade(0.05f, tweenTime).SetEase(Ease.OutQuad));
        sequence.Append(coinObject.transform.DOMoveY(startPositionCoin.y, tweenTime).SetEase(Ease.InQuad));
        sequence.Join(coinShadowSpriteRenderer.DOFade(0.3f, tweenTime).SetEase(Ease.InQuad));
        sequence.OnComplete(OnTossComplete);
    }

    private void OnTossComplete()
    {
        scriptHandler.AudioHandler.OnCoinLand();
        coinParticleEffect.StartCoinParticleEffect();
    }

    /// <summary>
    /// Replaces any running coroutine, including a reveal still in progress, with the toss.
    /// </summary>
    public void OnClickTossButton()
    {
        scriptHandler.AudioHandler.OnClickButton();
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(TossEnumerator());
    }

    IEnumerator TossEnumerator()
    {
        tossButton.SetActive(false);

        // Random.value lies between 0 and 1, so Tails is true about half the time.
        Tails = Random.value > 0.5f;
        DoCoinFlip(Tails);


        // Waits for the 1.4 s flip, then a further 0.5 s before showing the result.
        yield return new WaitForSeconds(2 * tweenTime);

        yield return waitForSeconds1;

        if (Tails)
        {
            player2ArrowKey.SetActive(true);
        }
        else
        {
            player1ArrowKey.SetActive(true);
        }

        // Both arrows are scaled, but only the winner's was activated, so only that one is seen.
        player1ArrowKey.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);
        player2ArrowKey.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);

        // Shows the result for 1.4 s before moving on to the game without any input.
        yield return new WaitForSeconds(tweenTime);
        yield return new WaitForSeconds(tweenTime);

        OnClickContinueButton();

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }
    #endregion
}
