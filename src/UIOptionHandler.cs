/*
 * Acts as the container for the options screen. It owns the name, audio and card child panels and
 * exposes them through read-only properties. Like the other panels, it slides itself between an
 * off-screen x of 1280 or -1280 and x = 0 with DOTween, and it reveals only its back button after
 * a fixed delay. Init sets up the three children before its own OnExit, because OnExit drives them
 * too. Both animation methods return at once until Init has run.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UIOptionHandler : MonoBehaviour
{
    [SerializeField] private UINameHandler nameHandler;

    [SerializeField] private UIAudioHandler audioHandler;

    [SerializeField] private UICardHandler cardHandler;

    [SerializeField] private GameObject backButtonObject;

    private readonly float tweenTime = 0.7f;

    private readonly float buttonScaleTime = 0.5f;

    private readonly float waitTime1 = 0.5f;

    private readonly float waitTime2 = 0.25f;


    private EDirection _direction;

    private Vector3 somePosition;

    private Vector3 nameObjectStartPosition;

    private Coroutine coroutine;

    private WaitForSeconds waitForSeconds1;

    private WaitForSeconds waitForSeconds2;

    private bool isInitialized = false;

    private ScriptHandler scriptHandler;

    public UINameHandler UINameHandler { get => nameHandler; }

    public UIAudioHandler UIAudioHandler { get => audioHandler; }

    public UICardHandler UICardHandler { get => cardHandler; }

    public EDirection CurrentDirection { get => _direction; set => _direction = value; }

    public void Init(ScriptHandler sh)
    {      
        scriptHandler = sh;
        
        // Each child is initialized before the OnExit below resets its direction and calls its
        // OnExit.
        nameHandler.Init(scriptHandler);
        audioHandler.Init(scriptHandler);
        cardHandler.Init(scriptHandler);
        
        CurrentDirection = EDirection.Right;
        OnExit();
        scriptHandler = sh;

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
        
        // Each child is reset to Right and then exited, so whenever this panel is hidden or about
        // to enter, all three children are hidden. For the name panel, this also places it at x =
        // 1280.
        nameHandler.CurrentDirection = EDirection.Right;
        cardHandler.CurrentDirection = EDirection.Right;
        audioHandler.CurrentDirection = EDirection.Right;
        
        nameHandler.OnExit();
        cardHandler.OnExit();
        audioHandler.OnExit();
        
        // Any direction other than Right or Left keeps the previous x in somePosition.
        if (CurrentDirection == EDirection.Right)
            somePosition.x = 1280f;
        else if (CurrentDirection == EDirection.Left)
            somePosition.x = -1280f;
        transform.localPosition = somePosition;
    }

    public void OnEnterAnimation()
    {
        if (!isInitialized) return;
        OnExit();
        ShowUI();
        // Only the container slides in here; none of the child panels is entered by this method.
        // The back button appears when the sequence below finishes.
        transform.DOLocalMoveX(0f, tweenTime).SetEase(Ease.OutQuad).OnComplete(OnEnableAnimation);
    }

    public void OnExitAnimation()
    {
        if (!isInitialized) return;
        // OnEnter snaps the panel to x = 0 so the slide out starts from the centre. With a
        // direction other than Right or Left, no tween runs and HideUI is not called.
        OnEnter();
        if (CurrentDirection == EDirection.Right)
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
        OnDisableAnimation();
        this.transform.gameObject.SetActive(false);
    }
    
    public void OnClickBackButton()
    {
        scriptHandler.AudioHandler.OnClickButton();
        
        // Audio settings are saved before the panel leaves, so leaving through this button keeps
        // them.
        audioHandler.SaveAudioData();
        
        CurrentDirection = EDirection.Right;
        OnExitAnimation();
        scriptHandler.UIManager.UIMenuHandler.OnEnterAnimation();
    }

    /// <summary>
    /// Animate the UI element - START
    /// </summary>
    private void OnEnableAnimation()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        // Any earlier sequence is stopped first, so only one reveal runs at a time.
        coroutine = StartCoroutine(OnEnableUIAnimationSequenceEnumerator());
    }

    /// <summary>
    /// Animate the UI element - END
    /// </summary>
    private void OnDisableAnimation()
    {
        DoQuickScale(0f);
        HideUIElements();
    }

    /// <summary>
    /// To hide all the elements
    /// </summary>
    private void HideUIElements()
    {
        backButtonObject.SetActive(false);
    }

    /// <summary>
    /// To show all the elements
    /// </summary>
    private void ShowUIElements()
    {
        backButtonObject.SetActive(true);
    }

    /// <summary>
    /// To do a quick scaling so the animation is visible
    /// </summary>
    /// <param name="scaleValue"> Input Scale value </param>
    private void DoQuickScale(float scaleValue)
    {
        backButtonObject.transform.localScale = Vector3.one * scaleValue;
    }

    /// <summary>
    /// Animation
    /// </summary>
    private IEnumerator OnEnableUIAnimationSequenceEnumerator()
    {
        // The waits add up to 0.25 + 0.5 + 0.25 + 0.25 + 0.25 = 1.5 s after the slide ends. The
        // back button therefore starts growing about 2.2 s after OnEnterAnimation is called.
        yield return waitForSeconds2;

        yield return waitForSeconds1;

        yield return waitForSeconds2;

        yield return waitForSeconds2;

        yield return waitForSeconds2;
        backButtonObject.SetActive(true);
        // The button was left at scale 0 by OnDisableAnimation, so this tween grows it to full
        // size with an overshoot.
        backButtonObject.transform.DOScale(1f, buttonScaleTime).SetEase(Ease.OutBack);

        StopCoroutine(coroutine);
    }
}
