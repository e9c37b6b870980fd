/*
 * Drives the game-mode panel. It slides the whole panel with DOTween between an off-screen x of
 * 1280 or -1280 and x = 0. It then reveals the title and three buttons in a timed sequence. Its
 * button handlers set the game mode and hand over to the next panel. Init must run first; until
 * then both animation methods return at once. Each move reads CurrentDirection to pick the
 * off-screen side, so callers set it before calling an animation method.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIModeHandler : MonoBehaviour
{
    [SerializeField] private GameObject nameObject;

    [SerializeField] private GameObject withAIButtonObject;

    [SerializeField] private GameObject withAFriendButtonObject;

    [SerializeField] private GameObject backButtonObject;

    /// <summary>
    /// Duration in seconds of the whole panel's horizontal slide, both in and out.
    /// </summary>
    private readonly float tweenTime = 0.7f;

    private readonly float nameScaleTime = 0.5f;

    private readonly float buttonScaleTime = 0.5f;

    private readonly float waitTime1 = 0.5f;

    private readonly float waitTime2 = 0.25f;

    private EDirection _direction;

    /// <summary>
    /// Only x is ever written, so y and z stay at their default 0, and each assignment to
    /// localPosition also snaps y and z to 0.
    /// </summary>
    private Vector3 somePosition;

    private Coroutine coroutine;

    private WaitForSeconds waitForSeconds1;

    private WaitForSeconds waitForSeconds2;

    private bool isInitialized = false;

    private ScriptHandler scriptHandler;

    public EDirection CurrentDirection { get => _direction; set => _direction = value; }

    public void Init(ScriptHandler sh)
    {
        CurrentDirection = EDirection.Right;
        // OnExit runs before scriptHandler is set because it only touches this object and its
        // children. With Right set above, the panel starts hidden at x = 1280.
        OnExit();
        scriptHandler = sh;

        // The waits are built once here and reused on every yield of the reveal sequence.
        waitForSeconds1 = new WaitForSeconds(waitTime1);
        waitForSeconds2 = new WaitForSeconds(waitTime2);

        isInitialized = true;
    }

    public void OnEnter()
    {
        ShowUI();
        somePosition.x = 0f;
        transform.localPosition = somePosition;
    }

    public void OnExit()
    {
        HideUI();
        if (CurrentDirection == EDirection.Right)
            somePosition.x = 1280f;
        else if (CurrentDirection == EDirection.Left)
            somePosition.x = -1280f;
        transform.localPosition = somePosition;
    }

    public void OnEnterAnimation()
    {
        if (!isInitialized) return;
        // OnExit hides the children and snaps the panel to the off-screen side chosen by
        // CurrentDirection, so the slide always starts from there. ShowUI then reactivates the
        // root that HideUI left inactive.
        OnExit();
        ShowUI();
        // The staged reveal starts when the 0.7 s slide ends. For example, the back button begins
        // scaling 0.7 + 0.25 + 0.5 + 0.25 + 0.25 = 1.95 s after this call.
        transform.DOLocalMoveX(0f, tweenTime).SetEase(Ease.OutQuad).OnComplete(OnEnableAnimation);
    }

    public void OnExitAnimation()
    {
        if (!isInitialized) return;
        // OnEnter snaps the panel to x = 0 and activates it, so the slide out always starts from
        // the centre. A direction other than Right or Left leaves it there with no tween, and
        // HideUI is not called.
        OnEnter();
        if(CurrentDirection == EDirection.Right)
            transform.DOLocalMoveX(1280f, tweenTime).SetEase(Ease.OutQuad).OnComplete(HideUI);
        else if (CurrentDirection == EDirection.Left)
            transform.DOLocalMoveX(-1280f, tweenTime).SetEase(Ease.OutQuad).OnComplete(HideUI);
    }

    public void ShowUI()
    {
        this.transform.gameObject.SetActive(true);
    }

    private void HideUI()
    {
        // Children are reset before the root is deactivated, so the next reveal starts with the
        // buttons at scale 0.
        OnDisableAnimation();
        this.transform.gameObject.SetActive(false);
    }

    public void OnClickBackButton()
    {
        scriptHandler.AudioHandler.OnClickButton();

        // Right sends this panel off to x = 1280 while the menu panel's enter animation runs at
        // the same time.
        CurrentDirection = EDirection.Right;
        OnExitAnimation();
        scriptHandler.UIManager.UIMenuHandler.OnEnterAnimation();
    }

    public void OnClickWithAIButton()
    {
        scriptHandler.AudioHandler.OnClickButton();

        // The mode is written before any transition starts, so it is already set when the
        // single-player side panel begins entering.
        scriptHandler.GameController.ModeType = EModeType.SinglePlayer;
        CurrentDirection = EDirection.Left;
        OnExitAnimation();
        // The side panel's direction is set before its enter call, so that call sees Right.
        scriptHandler.UIManager.UISideHandlerSP.CurrentDirection = EDirection.Right;
        scriptHandler.UIManager.UISideHandlerSP.OnEnterAnimation();
    }

    public void OnClickWithAFriendButton()
    {
        scriptHandler.AudioHandler.OnClickButton();

        scriptHandler.GameController.ModeType = EModeType.LocalPlayer;
        CurrentDirection = EDirection.Left;
        OnExitAnimation();
        scriptHandler.UIManager.UISideHandlerLP1.CurrentDirection = EDirection.Right;
        scriptHandler.UIManager.UISideHandlerLP1.OnEnterAnimation();
    }

    private void OnEnableAnimation()
    {
        // Stopping a sequence that is still running keeps two sequences from toggling and tweening
        // the same children when entries overlap.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        coroutine = StartCoroutine(OnEnableUIAnimationSequenceEnumerator());
    }

    private void OnDisableAnimation()
    {
        DoQuickScale(0f);
        HideUIElements();
        // The title is left active at full scale and at the origin while the other elements are
        // hidden at scale 0.
        nameObject.SetActive(true);
        nameObject.transform.localScale = Vector3.one;
        nameObject.transform.localPosition = Vector3.zero;
    }

    private void HideUIElements()
    {
        nameObject.SetActive(false);
        withAIButtonObject.SetActive(false);
        withAFriendButtonObject.SetActive(false);
        backButtonObject.SetActive(false);
    }

    private void ShowUIElements()
    {
        nameObject.SetActive(true);
        withAIButtonObject.SetActive(true);
        withAFriendButtonObject.SetActive(true);
        backButtonObject.SetActive(true);
    }

    private void DoQuickScale(float scaleValue)
    {
        nameObject.transform.localScale = Vector3.one * scaleValue;
        withAIButtonObject.transform.localScale = Vector3.one * scaleValue;
        withAFriendButtonObject.transform.localScale = Vector3.one * scaleValue;
        backButtonObject.transform.localScale = Vector3.one * scaleValue;
    }

    private IEnumerator OnEnableUIAnimationSequenceEnumerator()
    {
        nameObject.SetActive(true);
        nameObject.transform.localScale = Vector3.one;
        nameObject.transform.localPosition = Vector3.zero;
        yield return waitForSeconds2;
        // After 0.25 s the title rises from y = 0 to y = 100 over 0.5 s.
        nameObject.transform.DOLocalMoveY(100f, nameScaleTime).SetEase(Ease.OutQuad);

        yield return waitForSeconds1;
        withAIButtonObject.SetActive(true);
        // OnDisableAnimation left the button at scale 0, so DOScale grows it to 1 with an
        // overshooting ease. Each later button starts 0.25 s after the one before.
        withAIButtonObject.transform.DOScale(1f, buttonScaleTime).SetEase(Ease.OutBack);

        yield return waitForSeconds2;
        withAFriendButtonObject.SetActive(true);
        withAFriendButtonObject.transform.DOScale(1f, buttonScaleTime).SetEase(Ease.OutBack);

        yield return waitForSeconds2;
        backButtonObject.SetActive(true);
        backButtonObject.transform.DOScale(1f, buttonScaleTime).SetEase(Ease.OutBack);

        StopCoroutine(coroutine);
    }
}
