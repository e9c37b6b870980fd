/*
 * Drives the main menu: it shows a title with play, option and exit buttons, slides the menu in
 * from x -1280 and back out to the left, and hands off to the mode screen or the options screen
 * when a button is clicked. The first OnEnter plays a longer title intro, while later slide-ins
 * run a shorter reveal from OnEnableAnimation. Both reveals share one coroutine handle, so
 * starting one stops the other. Hiding always returns the buttons to scale 0 and the title to full
 * size at the center, the state both reveals start from.
 */
#region

using System.Collections;
using DG.Tweening;
using UnityEngine;

#endregion

public class UIMenuHandler : MonoBehaviour
{
    #region Fields
    private readonly float tweenTime = 0.7f;
    private readonly float nameScaleTime = 0.5f;
    private readonly float buttonScaleTime = 0.5f;
    private readonly float waitTime1 = 0.5f;
    private readonly float waitTime2 = 0.25f;

    [SerializeField] private GameObject nameObject;
    [SerializeField] private GameObject playButtonObject;
    [SerializeField] private GameObject optionButtonObject;
    [SerializeField] private GameObject exitButtonObject;

    private Vector3 somePosition;

    private Coroutine coroutine;

    private WaitForSeconds waitForSeconds1;
    private WaitForSeconds waitForSeconds2;

    /// <summary>
    /// Set by the first OnEnter, so the full title intro plays only once; later entries come
    /// through OnEnterAnimation and its shorter sequence.
    /// </summary>
    private bool startSequence;

    private bool isInitialized;

    private ScriptHandler scriptHandler;
    #endregion

    #region Setup
    public void Init(ScriptHandler sh)
    {
        // OnExit runs before scriptHandler is assigned, which works because the hide path in this
        // class never uses scriptHandler.
        OnExit();

        scriptHandler = sh;

        waitForSeconds1 = new WaitForSeconds(waitTime1);
        waitForSeconds2 = new WaitForSeconds(waitTime2);

        isInitialized = true;
    }

    public void OnEnter()
    {
        ShowUI();

        somePosition.x = 0;
        transform.localPosition = somePosition;

        if (!startSequence)
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }

            coroutine = StartCoroutine(OnStartUIAnimationSequenceEnumerator());
            startSequence = true;
        }
    }

    public void OnExit()
    {
        HideUI();

        // -1280 parks the menu off screen to the left, opposite the game panel's 1280.
        somePosition.x = -1280;
        transform.localPosition = somePosition;
    }

    public void OnEnterAnimation()
    {
        if (!isInitialized) { return; }

        OnExit();
        ShowUI();

        transform.DOLocalMoveX(0, tweenTime).SetEase(Ease.OutQuad).OnComplete(OnEnableAnimation);
    }

    public void OnExitAnimation()
    {
        if (!isInitialized) { return; }

        OnEnter();
        transform.DOLocalMoveX(-1280, tweenTime).SetEase(Ease.OutQuad).OnComplete(HideUI);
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
    public void OnClickPlayButton()
    {
        OnExitAnimation();
        scriptHandler.AudioHandler.OnClickButton();

        // The direction is set before the mode screen's enter animation starts, so it is already
        // in place when that animation runs.
        scriptHandler.UIManager.UIModeHandler.CurrentDirection = EDirection.Right;
        scriptHandler.UIManager.UIModeHandler.OnEnterAnimation();
    }

    public void OnClickOptionButton()
    {
        OnExitAnimation();
        scriptHandler.AudioHandler.OnClickButton();

        scriptHandler.UIManager.UIOptionHandler.OnEnterAnimation();
        scriptHandler.UIManager.UIOptionHandler.UINameHandler.OnEnterAnimation();
    }

    public void OnClickExitButton()
    {
        Application.Quit();
    }
    #endregion

    #region Animations
    private void HideUIElements()
    {
        nameObject.SetActive(false);
        playButtonObject.SetActive(false);
        optionButtonObject.SetActive(false);
        exitButtonObject.SetActive(false);
    }

    private void ShowUIElements()
    {
        nameObject.SetActive(true);
        playButtonObject.SetActive(true);
        optionButtonObject.SetActive(true);
        exitButtonObject.SetActive(true);
    }

    private void DoQuickScale(float scaleValue)
    {
        nameObject.transform.localScale = Vector3.one * scaleValue;
        playButtonObject.transform.localScale = Vector3.one * scaleValue;
        optionButtonObject.transform.localScale = Vector3.one * scaleValue;
        exitButtonObject.transform.localScale = Vector3.one * scaleValue;
    }

    /// <summary>
    /// Everything is shrunk and hidden, then the title pops from scale 0 at the center over 0.5 s
    /// and holds until 1 s has passed. It rises to y 162, and 0.5 s later the play, option and exit
    /// buttons pop in 0.25 s apart, the last about 2 s after the start.
    /// </summary>
    private IEnumerator OnStartUIAnimationSequenceEnumerator()
    {
        DoQuickScale(0);
        HideUIElements();

        nameObject.SetActive(true);

        nameObject.transform.localPosition = Vector3.zero;
        nameObject.transform.DOScale(1, nameScaleTime).SetEase(Ease.OutBack);
        yield return waitForSeconds1;
        yield return waitForSeconds1;

        nameObject.transform.DOLocalMoveY(162, nameScaleTime).SetEase(Ease.OutQuad);
        yield return waitForSeconds1;

        playButtonObject.SetActive(true);
        playButtonObject.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);
        yield return waitForSeconds2;

        optionButtonObject.SetActive(true);
        optionButtonObject.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);
        yield return waitForSeconds2;

        exitButtonObject.SetActive(true);
        exitButtonObject.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);

        StopCoroutine(coroutine);
    }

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
    /// Unlike the buttons, the title stays active at full scale in the center, so it is already
    /// visible while the menu slides back in.
    /// </summary>
    private void OnDisableAnimation()
    {
        DoQuickScale(0);
        HideUIElements();

        nameObject.SetActive(true);
        nameObject.transform.localScale = Vector3.one;
        nameObject.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Shorter re-entry: the title starts where OnDisableAnimation left it and rises to y 162 after
    /// 0.25 s, and the buttons follow 0.5 s later, 0.25 s apart.
    /// </summary>
    private IEnumerator OnEnableUIAnimationSequenceEnumerator()
    {
        nameObject.SetActive(true);

        nameObject.transform.localScale = Vector3.one;
        nameObject.transform.localPosition = Vector3.zero;
        yield return waitForSeconds2;

        nameObject.transform.DOLocalMoveY(162, nameScaleTime).SetEase(Ease.OutQuad);
        yield return waitForSeconds1;

        playButtonObject.SetActive(true);
        playButtonObject.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);
        yield return waitForSeconds2;

        optionButtonObject.SetActive(true);
        optionButtonObject.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);
        yield return waitForSeconds2;

        exitButtonObject.SetActive(true);
        exitButtonObject.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);

        StopCoroutine(coroutine);
    }
    #endregion
}
