/*
 * Drives the audio page of a sideways-sliding options menu. The panel sits off-screen at x 1280 or
 * -1280 and tweens to or from x 0, while a coroutine reveals its title, two volume sliders and two
 * direction buttons one after another. The direction buttons save the slider values, send this
 * page out one side and bring the name or card page in from the other, so CurrentDirection must be
 * set before an enter or exit animation runs. Slider 1 sets music and slider 2 sound effects;
 * changes apply live and are stored on navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class UIAudioHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject nameObject;
    [SerializeField]
    private GameObject slider1Object;
    [SerializeField]
    private GameObject slider2Object;
    [SerializeField]
    private GameObject directionButton1;
    [SerializeField]
    private GameObject directionButton2;

    [SerializeField]
    private Slider slider1Element;
    [SerializeField]
    private Slider slider2Element;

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

    /// <summary>
    /// Only x is ever set, so the panel's y and z stay 0 whenever it is placed.
    /// </summary>
    private Vector3 somePosition;
    /// <summary>
    /// The title's resting spot before its rise, at x 0 and y -30; the reveal moves it up to y 100.
    /// </summary>
    private Vector3 nameObjectStartPosition;

    private Coroutine coroutine;
    /// <summary>
    /// Created once in Init and reused by every reveal run.
    /// </summary>
    private WaitForSeconds waitForSeconds1;
    private WaitForSeconds waitForSeconds2;

    private bool isInitialized = false;
    private ScriptHandler scriptHandler;
    private UIOptionHandler optionHandler;

    /// <summary>
    /// Starts the panel hidden off-screen on the right, then loads the stored volumes into the
    /// sliders. The enter and exit animations do nothing until isInitialized is set.
    /// </summary>
    public void Init(ScriptHandler sh)
    {
        nameObjectStartPosition.y = -30.0f;
        CurrentDirection = EDirection.Right;
        OnExit();
        scriptHandler = sh;
        optionHandler = scriptHandler.UIManager.UIOptionHandler;
        waitForSeconds1 = new WaitForSeconds(waitTime1);
        waitForSeconds2 = new WaitForSeconds(waitTime2);
        slider2Element.value = scriptHandler.StorageSystem.data.SfxVolume;
        slider1Element.value = scriptHandler.StorageSystem.data.MusicVolume;
        isInitialized = true;
    }

    /// <summary>
    /// Snaps the panel to the centre and shows it, with no tween.
    /// </summary>
    public void OnEnter()
    {
        ShowUI();
        somePosition.x = 0.0f;
        this.transform.localPosition = somePosition;
    }

    /// <summary>
    /// Hides the panel, which also resets its elements, and parks it on the side named by
    /// CurrentDirection: Right gives x 1280, Left gives x -1280.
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
    /// Parks the panel on the CurrentDirection side, reactivates it and slides it to x 0 over 0.7
    /// s; the staggered reveal starts only after the slide completes.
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
    /// Snaps to the centre first so the slide always starts from x 0, and zeroes the direction
    /// buttons so they vanish at once. It then slides out to the CurrentDirection side and hides on
    /// completion.
    /// </summary>
    public void OnExitAnimation()
    {
        if (!isInitialized) return;
        OnEnter();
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

    /// <summary>
    /// Resets the elements before deactivating, so the next entry starts from the collapsed state.
    /// </summary>
    private void HideUI()
    {
        OnDisableAnimation();
        this.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops any reveal still running, so two sequences never animate the same elements at once.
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
    /// Collapses and hides every element, then brings back only the title at full scale in its
    /// start position, so it is visible as soon as the panel slides in.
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
        slider1Object.SetActive(false);
        slider2Object.SetActive(false);
        directionButton1.SetActive(false);
        directionButton2.SetActive(false);
    }

    private void ShowUIElements()
    {
        nameObject.SetActive(true);
        slider1Object.SetActive(true);
        slider2Object.SetActive(true);
        directionButton1.SetActive(true);
        directionButton2.SetActive(true);
    }

    private void DoQuickScale(float scaleValue)
    {
        nameObject.transform.localScale = Vector3.one * scaleValue;
        slider1Object.transform.localScale = Vector3.one * scaleValue;
        slider2Object.transform.localScale = Vector3.one * scaleValue;
        directionButton1.transform.localScale = Vector3.one * scaleValue;
        directionButton2.transform.localScale = Vector3.one * scaleValue;
    }

    /// <summary>
    /// Reveal timeline after the slide: at 0 s the title sits at y -30, at 0.25 s it starts rising
    /// to y 100, at 0.75 s slider 1 pops in, at 1.25 s slider 2, and at 1.5 s both direction
    /// buttons together.
    /// </summary>
    private IEnumerator OnEnableUIAnimationSequenceEnumerator()
    {
        nameObject.SetActive(true);
        nameObject.transform.localScale = Vector3.one;
        nameObject.transform.localPosition = nameObjectStartPosition;

        yield return waitForSeconds2;

        nameObject.transform.DOLocalMoveY(100, nameScaleTime).SetEase(Ease.OutQuad);

        yield return waitForSeconds1;

        slider1Object.SetActive(true);
        slider1Object.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);

        yield return waitForSeconds1;

        slider2Object.SetActive(true);
        slider2Object.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);

        yield return waitForSeconds2;

        directionButton1.SetActive(true);
        directionButton1.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);

        directionButton2.SetActive(true);
        directionButton2.transform.DOScale(Vector3.one, buttonScaleTime).SetEase(Ease.OutBack);

        StopCoroutine(coroutine);
    }

    /// <summary>
    /// Saves first, then this page leaves to the right while the name page enters from the left.
    /// </summary>
    public void OnClickLeftDirectionButton()
    {
        scriptHandler.AudioHandler.OnClickButton();
        SaveAudioData();
        CurrentDirection = EDirection.Right;
        OnExitAnimation();
        optionHandler.UINameHandler.CurrentDirection = EDirection.Left;
        optionHandler.UINameHandler.OnEnterAnimation();
    }

    /// <summary>
    /// Saves first, then this page leaves to the left while the card page enters from the right.
    /// </summary>
    public void OnClickRightDirectionButton()
    {
        scriptHandler.AudioHandler.OnClickButton();
        SaveAudioData();
        CurrentDirection = EDirection.Left;
        OnExitAnimation();
        optionHandler.UICardHandler.CurrentDirection = EDirection.Right;
        optionHandler.UICardHandler.OnEnterAnimation();
    }

    /// <summary>
    /// Applies both sliders live without saving; the values persist only through SaveAudioData.
    /// </summary>
    public void OnSliderValueChange()
    {
        scriptHandler.AudioHandler.UpdateSourceMusic(slider1Element.value);
        scriptHandler.AudioHandler.UpdateSourceEffect(slider2Element.value);
    }

    /// <summary>
    /// Copies both volumes into the stored data and writes it out.
    /// </summary>
    public void SaveAudioData()
    {
        scriptHandler.StorageSystem.data.SfxVolume = slider2Element.value;
        scriptHandler.StorageSystem.data.MusicVolume = slider1Element.value;
        scriptHandler.StorageSystem.SaveData();
    }
}
