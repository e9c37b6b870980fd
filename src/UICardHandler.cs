/*
 * Drives the card page of the same sliding options menu: the panel parks off-screen at x 1280 or
 * -1280, slides to x 0, and then a coroutine reveals its title, main element and two direction
 * buttons in turn. The left button brings in the audio page from the left and the right button
 * brings in the name page from the right, each after setting that page's CurrentDirection. Two
 * contact buttons hand off to the platform's URL handler, one for an email draft and one for a
 * social app profile.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UICardHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject nameObject;
    [SerializeField]
    private GameObject mainObject;
    [SerializeField]
    private GameObject directionButton1;
    [SerializeField]
    private GameObject directionButton2;

    /// <summary>
    /// Timings in seconds: the panel slide, the title rise, the element pop-in, and the two waits
    /// between reveal steps.
    /// </summary>
    private readonly float tweenTime = 0.7f;
    private readonly float nameScaleTime = 0.5f;
    private readonly float buttonScaleTime = 0.5f;
    private readonly float waitTime1 = 0.5f;
    private readonly float waitTime2 = 0.25f;

    private EDirection currentDirection;
    public EDirection CurrentDirection { get => currentDirection; set => currentDirection = value; }

    private Vector3 somePosition;
    /// <summary>
    /// The title's resting spot, at x 0 and y -30; the reveal raises it to y 160.
    /// </summary>
    private Vector3 nameObjectStartPosition;

    private Coroutine coroutine;
    private WaitForSeconds waitForSeconds1;
    private WaitForSeconds waitForSeconds2;

    private bool isInitialized = false;
    private ScriptHandler scriptHandler;

    /// <summary>
    /// Starts hidden off-screen on the right; the enter and exit animations do nothing until
    /// isInitialized is set.
    /// </summary>
    public void Init(ScriptHandler sh)
    {
        scriptHandler = sh;
        nameObjectStartPosition.y = -30.0f;
        CurrentDirection = EDirection.Right;
        OnExit();
        waitForSeconds1 = new WaitForSeconds(waitTime1);
        waitForSeconds2 = new WaitForSeconds(waitTime2);
        isInitialized = true;
    }

    public void OnEnter()
    {
        ShowUI();
        somePosition.x = 0.0f;
        this.transform.localPosition = somePosition;
    }

    /// <summary>
    /// Hides and resets the panel, then parks it at x 1280 for Right or x -1280 for Left.
    /// </summary>
    public void OnExit()
    {
        HideUI();
        if (CurrentDirection == EDirection.Right)
            somePosition.x = 1280.0f;
        else if (CurrentDirection == EDirection.Left)
            somePosition.x = -1280.0f;
        this.transform.localPosition = somePosition;
    }

    /// <summary>
    /// Parks on the CurrentDirection side, reactivates, and slides to x 0 over 0.7 s before the
    /// reveal starts.
    /// </summary>
    public void OnEnterAnimation()
    {
        if (!isInitialized) return;
        OnExit();
        ShowUI();
        this.transform
        .DOLocalMoveX(0, tweenTime)
        .SetEase(Ease.OutQuad)
        .OnComplete(OnEnableAnimation);
    }

    /// <summary>
    /// Kills the buttons' tweens before zeroing them, so a pop-in still running from the reveal
    /// cannot scale them back up during the slide out.
    /// </summary>
    public void OnExitAnimation()
    {
        if (!isInitialized) return;
        OnEnter();
        directionButton1.transform.DOKill();
        directionButton2.transform.DOKill();
        directionButton1.transform.localScale = Vector3.zero;
        directionButton2.transform.localScale = Vector3.zero;
        if (CurrentDirection == EDirection.Right)
            this.transform
            .DOLocalMoveX(1280.0f, tweenTime)
            .SetEase(Ease.OutQuad)
            .OnComplete(HideUI);
        else if (CurrentDirection == EDirection.Left)
            this.transform
            .DOLocalMoveX(-1280.0f, tweenTime)
            .SetEase(Ease.OutQuad)
            .OnComplete(HideUI);
    }

    public void ShowUI()
    {
        this.transform.gameObject.SetActive(true);
    }

    private void HideUI()
    {
        OnDisableAnimation();
        this.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restarts the reveal, stopping any earlier run so they never overlap.
    /// </summary>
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
    /// Collapses and hides all elements, then restores only the title at full scale in its start
    /// position.
    /// </summary>
    private void OnDisableAnimation()
    {
        DoQuickScale(0.0f);
        HideUIElements();
        nameObject.SetActive(true);
        nameObject.transform.localScale = Vector3.one;
        nameObject.transform.localPosition = nameObjectStartPosition;
    }

    private void HideUIElements()
    {
        nameObject.SetActive(false);
        mainObject.SetActive(false);
        directionButton1.SetActive(false);
        directionButton2.SetActive(false);
    }

    private void ShowUIElements()
    {
        nameObject.SetActive(true);
        mainObject.SetActive(true);
        directionButton1.SetActive(true);
        directionButton2.SetActive(true);
    }

    private void DoQuickScale(float scaleValue)
    {
        nameObject.transform.localScale = Vector3.one * scaleValue;
        mainObject.transform.localScale = Vector3.one * scaleValue;
        directionButton1.transform.localScale = Vector3.one * scaleValue;
        directionButton2.transform.localScale = Vector3.one * scaleValue;
    }

    /// <summary>
    /// Reveal timeline: at 0.25 s the title starts rising to y 160, at 0.75 s the main element pops
    /// in, and at 1.0 s both direction buttons appear together.
    /// </summary>
    private IEnumerator OnEnableUIAnimationSequenceEnumerator()
    {
        nameObject.SetActive(true);
        nameObject.transform.localScale = Vector3.one;
        nameObject.transform.localPosition = nameObjectStartPosition;

        yield return waitForSeconds2;

        nameObject.transform.DOLocalMoveY(160, nameScaleTime).SetEase(Ease.OutQuad);

        yield return waitForSeconds1;

        mainObject.SetActive(true);
        mainObject.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);

        yield return waitForSeconds2;

        directionButton1.SetActive(true);
        directionButton1.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);

        directionButton2.SetActive(true);
        directionButton2.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);

        StopCoroutine(coroutine);
    }

    /// <summary>
    /// This page leaves to the right while the audio page enters from the left.
    /// </summary>
    public void OnClickLeftDirectionButton()
    {
        scriptHandler.AudioHandler.OnClickButton();
        CurrentDirection = EDirection.Right;
        OnExitAnimation();
        scriptHandler.UIManager.UIOptionHandler.UIAudioHandler.CurrentDirection = EDirection.Left;
        scriptHandler.UIManager.UIOptionHandler.UIAudioHandler.OnEnterAnimation();
    }

    /// <summary>
    /// This page leaves to the left while the name page enters from the right.
    /// </summary>
    public void OnClickRightDirectionButton()
    {
        scriptHandler.AudioHandler.OnClickButton();
        CurrentDirection = EDirection.Left;
        OnExitAnimation();
        scriptHandler.UIManager.UIOptionHandler.UINameHandler.CurrentDirection = EDirection.Right;
        scriptHandler.UIManager.UIOptionHandler.UINameHandler.OnEnterAnimation();
    }

    /// <summary>
    /// EscapeURL turns spaces into '+', which a mailto subject does not read as a space, so each
    /// '+' is replaced with %20.
    /// </summary>
    string MyEscapeURL(string url)
    {
        return UnityEngine.Networking.UnityWebRequest.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Opens the device's mail composer addressed to the support contact, with the escaped subject
    /// in the query.
    /// </summary>
    public void OnMailButtonClick()
    {
        scriptHandler.AudioHandler.OnClickButton();
        string email = "support@gamestudio.example";
        string subject = MyEscapeURL("Tic Tac Toe");
        Application.OpenURL("mailto:" + email + "?subject=" + subject);
    }

    /// <summary>
    /// Hands the app's URL scheme to the platform; what happens when no handler is installed
    /// depends on the platform.
    /// </summary>
    public void OnInstagramButtonClick()
    {
        scriptHandler.AudioHandler.OnClickButton();
        Application.OpenURL("instagram://user?username=gamestudio.example");
    }
}
