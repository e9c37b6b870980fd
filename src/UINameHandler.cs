using System.Collections;
using DG.Tweening;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Options page for entering two player names; it slides like the other panels but can also be
/// placed at center with no slide.
/// </summary>
public class UINameHandler : MonoBehaviour
{
    [SerializeField] private GameObject nameObject;

    [SerializeField] private GameObject player1NameObject;

    [SerializeField] private GameObject player2NameObject;

    [SerializeField] private InputField player1InputField;

    [SerializeField] private InputField player2InputField;

    [SerializeField] private GameObject directionButton1;

    [SerializeField] private GameObject directionButton2;

    private readonly float tweenTime = 0.7f;

    private readonly float nameScaleTime = 0.5f;

    private readonly float buttonScaleTime = 0.5f;

    private readonly float waitTime1 = 0.5f;

    private readonly float waitTime2 = 0.25f;


    private EDirection _direction;

    private Vector3 somePosition;

    private Vector3 nameObjectStartPosition;

    private string commonName;

    private string player1Name;

    private string player2Name;

    private Coroutine coroutine;

    private WaitForSeconds waitForSeconds1;

    private WaitForSeconds waitForSeconds2;

    private bool isInitialized = false;

    private UIOptionHandler optionHandler;

    private ScriptHandler scriptHandler;

    public EDirection CurrentDirection { get => _direction; set => _direction = value; }

    /// <summary>
    /// To initialize class with data
    /// </summary>
    /// <param name="sh"> A directional reference </param>
    public void Init(ScriptHandler sh)
    {
        // The title starts 30 units below center and moves up to 100 during the entry sequence.
        nameObjectStartPosition.y = -30f;
        CurrentDirection = EDirection.Right;
        OnExit();
        scriptHandler = sh;
        optionHandler = scriptHandler.UIManager.UIOptionHandler;

        waitForSeconds1 = new WaitForSeconds(waitTime1);
        waitForSeconds2 = new WaitForSeconds(waitTime2);

        // Both the fields and the cached names start from the stored data, so
        // OnEndInputFieldUpdate can fall back to them.
        player1Name = scriptHandler.StorageSystem.data.Player1Name;
        player2Name = scriptHandler.StorageSystem.data.Player2Name;

        player1InputField.text = player1Name;
        player2InputField.text = player2Name;
        isInitialized = true;
    }

    /// <summary>
    /// To make the UI appear
    /// </summary>
    public void OnEnter()
    {
        ShowUI();
        somePosition.x = 0f;
        transform.localPosition = somePosition;
    }

    /// <summary>
    /// To hid the UI
    /// </summary>
    public void OnExit()
    {
        HideUI();
        if (CurrentDirection == EDirection.Right)
            somePosition.x = 1280f;
        else if (CurrentDirection == EDirection.Left)
            somePosition.x = -1280f;
        else if (CurrentDirection == EDirection.Center)
            somePosition.x = 0f;
        transform.localPosition = somePosition;
    }

    /// <summary>
    /// To animate the whole UI
    /// </summary>
    public void OnEnterAnimation()
    {
        if (!isInitialized) return;
        OnExit();
        ShowUI();
        if (CurrentDirection == EDirection.Center)
            transform.DOLocalMoveX(0f, 0f).SetEase(Ease.OutQuad).OnComplete(OnEnableAnimation);
        else
            transform.DOLocalMoveX(0f, tweenTime).SetEase(Ease.OutQuad).OnComplete(OnEnableAnimation);
    }

    /// <summary>
    /// To hide the whole UI
    /// </summary>
    public void OnExitAnimation()
    {
        if (!isInitialized) return;
        OnEnter();
        // The arrow buttons are hidden right away so they cannot be pressed again while the panel
        // slides out.
        directionButton1.transform.localScale = Vector3.zero;
        directionButton2.transform.localScale = Vector3.zero;
        if (CurrentDirection == EDirection.Right)
            transform.DOLocalMoveX(1280f, tweenTime).SetEase(Ease.OutQuad).OnComplete(HideUI);
        else if (CurrentDirection == EDirection.Left)
            transform.DOLocalMoveX(-1280f, tweenTime).SetEase(Ease.OutQuad).OnComplete(HideUI);
        else if (CurrentDirection == EDirection.Center)
            transform.DOLocalMoveX(0f, 0f).SetEase(Ease.OutQuad).OnComplete(HideUI);
    }

    /// <summary>
    /// To enable the UI
    /// </summary>
    public void ShowUI()
    {
        this.transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// To disable the UI
    /// </summary>
    private void HideUI()
    {
        OnDisableAnimation();
        this.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// To Update Player Name when value changes (Player 1)
    /// </summary>
    public void OnInputFieldUpdateForPlayer1()
    {
        // Input is made upper case, any run of whitespace becomes one space and leading space is
        // dropped; for example "  ann lee" becomes "ANN LEE".
        commonName = player1InputField.text.ToUpper();
        commonName = Regex.Replace(commonName, @"\s+", " ").TrimStart();
        player1InputField.text = commonName;
        if (player1Name != commonName)
        {
            player1Name = commonName;
            player1InputField.text = player1Name;
        }
    }

    /// <summary>
    /// To Update Player Name when value changes (Player 2)
    /// </summary>
    public void OnInputFieldUpdateForPlayer2()
    {
        commonName = player2InputField.text.ToUpper();
        commonName = Regex.Replace(commonName, @"\s+", " ").TrimStart();
        player2InputField.text = commonName;
        if (player2Name != commonName)
        {
            player2Name = commonName;
            player2InputField.text = player2Name;
        }
    }

    /// <summary>
    /// To update player related stuff after value change
    /// </summary>
    public void OnEndInputFieldUpdate()
    {
        // An empty name falls back to the saved value, so a blank field never overwrites a stored
        // name.
        if (player1Name.Length <= 0)
            player1Name = scriptHandler.StorageSystem.data.Player1Name;
        if (player2Name.Length <= 0)
            player2Name = scriptHandler.StorageSystem.data.Player2Name;
        player1Name = player1Name.TrimEnd();
        player2Name = player2Name.TrimEnd();

        scriptHandler.StorageSystem.data.Player1Name = player1Name;
        scriptHandler.StorageSystem.data.Player2Name = player2Name;

        player1InputField.text = player1Name;
        player2InputField.text = player2Name;

        // Writes both names at once each time editing ends.
        scriptHandler.StorageSystem.SaveData();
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
        coroutine = StartCoroutine(OnEnableUIAnimationSequenceEnumerator());
    }

    /// <summary>
    /// Animate the UI element - END
    /// </summary>
    private void OnDisableAnimation()
    {
        DoQuickScale(0f);
        HideUIElements();
        nameObject.SetActive(true);
        nameObject.transform.localScale = Vector3.one;
        nameObject.transform.localPosition = nameObjectStartPosition;
    }

    /// <summary>
    /// To hide all the elements
    /// </summary>
    private void HideUIElements()
    {
        nameObject.SetActive(false);
        player1NameObject.SetActive(false);
        player2NameObject.SetActive(false);
        directionButton1.SetActive(false);
        directionButton2.SetActive(false);
    }

    /// <summary>
    /// To show all the elements
    /// </summary>
    private void ShowUIElements()
    {
        nameObject.SetActive(true);
        player1NameObject.SetActive(true);
        player2NameObject.SetActive(true);
        directionButton1.SetActive(true);
        directionButton2.SetActive(true);
    }

    /// <summary>
    /// To do a quick scaling so the animation is visible
    /// </summary>
    /// <param name="scaleValue"> Input Scale value </param>
    private void DoQuickScale(float scaleValue)
    {
        nameObject.transform.localScale = Vector3.one * scaleValue;
        player1NameObject.transform.localScale = Vector3.one * scaleValue;
        player2NameObject.transform.localScale = Vector3.one * scaleValue;
        directionButton1.transform.localScale = Vector3.one * scaleValue;
        directionButton2.transform.localScale = Vector3.one * scaleValue;
    }

    /// <summary>
    /// Animation
    /// </summary>
    private IEnumerator OnEnableUIAnimationSequenceEnumerator()
    {
        nameObject.SetActive(true);
        nameObject.transform.localScale = Vector3.one;
        nameObject.transform.localPosition = nameObjectStartPosition;
        yield return waitForSeconds2;
        nameObject.transform.DOLocalMoveY(100f, nameScaleTime).SetEase(Ease.OutQuad);

        yield return waitForSeconds1;
        player1NameObject.SetActive(true);
        player1NameObject.transform.DOScale(1f, buttonScaleTime).SetEase(Ease.OutBack);

        yield return waitForSeconds2;
        player2NameObject.SetActive(true);
        player2NameObject.transform.DOScale(1f, buttonScaleTime).SetEase(Ease.OutBack);

        yield return waitForSeconds2;
        directionButton1.SetActive(true);
        directionButton1.transform.DOScale(1f, buttonScaleTime).SetEase(Ease.OutBack);
        directionButton2.SetActive(true);
        directionButton2.transform.DOScale(1f, buttonScaleTime).SetEase(Ease.OutBack);

        StopCoroutine(coroutine);
    }

    /// <summary>
    /// To switch to next UI or back UI on button click
    /// </summary>
    public void OnClickLeftDirectionButton()
    {
        scriptHandler.AudioHandler.OnClickButton();
        // Moving back: this panel leaves to the right while the card page comes in from the left.
        CurrentDirection = EDirection.Right;
        OnExitAnimation();
        optionHandler.UICardHandler.CurrentDirection = EDirection.Left;
        optionHandler.UICardHandler.OnEnterAnimation();
    }

    /// <summary>
    /// To switch to next UI or back UI on button click
    /// </summary>
    public void OnClickRightDirectionButton()
    {
        scriptHandler.AudioHandler.OnClickButton();
        // Moving forward: this panel leaves to the left while the audio page comes in from the
        // right.
        CurrentDirection = EDirection.Left;
        OnExitAnimation();
        optionHandler.UIAudioHandler.CurrentDirection = EDirection.Right;
        optionHandler.UIAudioHandler.OnEnterAnimation();
    }
}
