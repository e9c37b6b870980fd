/*
 * Drives one side-picking panel that slides in sideways and lets a player choose X or O. Init must
 * run first: it caches the ScriptHandler and the WaitForSeconds objects, parks the panel
 * off-screen, and sets the flag that the animation entry points check. OnEnterAnimation slides the
 * panel from x ±1280 to 0 and then starts a coroutine that reveals the name, side symbol and
 * buttons one after another. OnExitAnimation slides it back out toward CurrentDirection and hides
 * it. Click handlers write the chosen model, type and name into PlayerHandler and hand control to
 * the mode panel, the other local-player panel or the coin toss panel. PlayerHandler.Player1Model
 * is shared state, and a player-two panel steers away from whatever symbol it holds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One instance per panel; currentPlayerType decides which PlayerHandler slot this panel's picker
/// writes to.
/// </summary>
public class UISideHandler : MonoBehaviour
{
    #region Serializable_Fields

    /// <summary>
    /// Only Player1 or Player2 cause model writes in UpdateSideOnDirectionChange and the reveal
    /// coroutine; any other value leaves PlayerHandler untouched.
    /// </summary>
    [SerializeField] private EPlayerType currentPlayerType;
    [SerializeField] private GameObject nameObject;
    [SerializeField] private GameObject sideObject;
    [SerializeField] private GameObject leftDirectionButtonObject;
    [SerializeField] private GameObject rightDirectionButtonObject;
    [SerializeField] private GameObject continueButtonObject;
    [SerializeField] private GameObject backButtonObject;
    [SerializeField] private Text sideTextElement;
    [SerializeField] private Text sideShadowTextElement;
    [SerializeField] private Text playerTextElement;
    [SerializeField] private Text playerShadowTextElement;

    #endregion

    #region Public_Properties

    /// <summary>
    /// Read by OnExit and OnExitAnimation to pick the off-screen side: Right gives x 1280 and Left
    /// gives -1280, while None or Center leave x where it was.
    /// </summary>
    public EDirection CurrentDirection { get; set; }

    #endregion

    #region Readonly_Variables

    /// <summary>
    /// Durations in seconds: the slide takes 0.7, and nameScaleTime also times the side-symbol pop
    /// and the arrow press spring-back.
    /// </summary>
    private readonly float tweenTime = 0.7f;
    private readonly float nameScaleTime = 0.5f;
    private readonly float buttonScaleTime = 0.5f;
    private readonly float waitTime1 = 0.5f;
    private readonly float waitTime2 = 0.25f;

    #endregion

    #region Private_Fields

    /// <summary>
    /// Holds "PlayerX" or "PlayerO", matching the side text. It stays null until the reveal
    /// coroutine sets it, and while null ChangePlayerModel only re-pops the symbol.
    /// </summary>
    private string currentModel;
    /// <summary>
    /// Scratch position whose y and z are never set, so writing it to localPosition also puts y and
    /// z at zero.
    /// </summary>
    private Vector3 somePosition;
    /// <summary>
    /// Handle to the running reveal sequence, kept so a new entry can stop the old one.
    /// </summary>
    private Coroutine coroutine;
    private WaitForSeconds waitForSeconds1;
    private WaitForSeconds waitForSeconds2;
    /// <summary>
    /// Set only at the end of Init; the animation methods return early until then because they need
    /// scriptHandler.
    /// </summary>
    private bool isInitialized;

    #endregion

    #region Cache

    private ScriptHandler scriptHandler;

    #endregion

    #region Public_Methods

    /// <summary>
    /// Must be called before any other member. Setting Right first makes OnExit park the panel
    /// hidden at x 1280.
    /// </summary>
    public void Init(ScriptHandler sh)
    {
        // Default direction setup
        CurrentDirection = EDirection.Right;

        // Hidden by default
        OnExit();

        // Cache
        this.scriptHandler = sh;

        // Cache
        this.waitForSeconds1 = new WaitForSeconds(waitTime1);
        // These two cached waits are reused by every yield in the reveal coroutine.
        this.waitForSeconds2 = new WaitForSeconds(waitTime2);

        isInitialized = true;
    }

    /// <summary>
    /// Shows the panel at the centre with no tween. OnExitAnimation relies on this so its slide
    /// always starts from x 0.
    /// </summary>
    public void OnEnter()
    {
        // Enable element
        ShowUI();

        // Update
        somePosition.x = 0;
        transform.localPosition = somePosition;
    }

    /// <summary>
    /// HideUI resets the child elements before deactivating, then the panel is parked at ±1280 for
    /// the current direction.
    /// </summary>
    public void OnExit()
    {
        // Disable element
        HideUI();

        // Update
        if (CurrentDirection == EDirection.Right)
            somePosition.x = 1280;
        else if (CurrentDirection == EDirection.Left)
            somePosition.x = -1280;
        transform.localPosition = somePosition;
    }

    #endregion

    #region Animations

    /// <summary>
    /// In LocalPlayer mode it copies the stored name, upper-cased, into both the label and its
    /// shadow; other modes keep the existing label text. It then snaps off-screen via OnExit,
    /// reactivates, slides to x 0 over 0.7 s, and starts the reveal when the slide completes.
    /// Callers set CurrentDirection first, so Right makes the panel enter from x 1280.
    /// </summary>
    public void OnEnterAnimation()
    {
        if (isInitialized == false)
            return;

        // Cache
        if (scriptHandler.GameController.ModeType == EModeType.LocalPlayer)
        {
            if (currentPlayerType == EPlayerType.Player1)
            {
                this.playerTextElement.text = scriptHandler.StorageSystem.data.Player1Name.ToUpper();
                this.playerShadowTextElement.text = scriptHandler.StorageSystem.data.Player1Name.ToUpper();
            }
            else if (currentPlayerType == EPlayerType.Player2)
            {
                this.playerTextElement.text = scriptHandler.StorageSystem.data.Player2Name.ToUpper();
                this.playerShadowTextElement.text = scriptHandler.StorageSystem.data.Player2Name.ToUpper();
            }
        }

        // Update
        OnExit();

        // Show
        ShowUI();

        // Animation
        transform.DOLocalMoveX(0, tweenTime).SetEase(Ease.OutQuad).OnComplete(OnEnableAnimation);
    }

    /// <summary>
    /// Snaps to the centre, then slides to ±1280 and hides on completion. With None or Center no
    /// tween starts and the panel stays visible at the centre.
    /// </summary>
    public void OnExitAnimation()
    {
        if (isInitialized == false)
            return;

        // Update
        OnEnter();

        // Animation
        if (CurrentDirection == EDirection.Right)
            transform.DOLocalMoveX(1280, tweenTime).SetEase(Ease.OutQuad).OnComplete(HideUI);
        else if (CurrentDirection == EDirection.Left)
            transform.DOLocalMoveX(-1280, tweenTime).SetEase(Ease.OutQuad).OnComplete(HideUI);
    }

    #endregion

    #region Enable/Disable

    /// <summary>
    /// Activates only the panel object; its child elements stay hidden at zero scale until the
    /// reveal coroutine brings them in.
    /// </summary>
    public void ShowUI()
    {
        transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Children are reset before the object is deactivated, so the next entry starts from a known
    /// state.
    /// </summary>
    private void HideUI()
    {
        // Change
        OnDisableAnimation();

        // Disable element
        transform.gameObject.SetActive(false);
    }

    #endregion

    #region UI

    /// <summary>
    /// Each back handler sets Right so this panel leaves to the right, then animates the previous
    /// panel in.
    /// </summary>
    public void OnClickBackButtonSP()
    {
        // Effect
        scriptHandler.AudioHandler.OnClickButton();

        // Update
        CurrentDirection = EDirection.Right;

        // Animation
        OnExitAnimation();
        scriptHandler.UIManager.UIModeHandler.OnEnterAnimation();
    }

    public void OnClickBackButtonLP1()
    {
        // Effect
        scriptHandler.AudioHandler.OnClickButton();

        // Update
        CurrentDirection = EDirection.Right;

        // Animation
        OnExitAnimation();
        scriptHandler.UIManager.UIModeHandler.OnEnterAnimation();
    }

    public void OnClickBackButtonLP2()
    {
        // Effect
        scriptHandler.AudioHandler.OnClickButton();

        // Update
        CurrentDirection = EDirection.Right;

        // Animation
        OnExitAnimation();
        // The player-one panel re-enters with the direction it last had. After its own continue
        // that is Left, so it comes back from x -1280.
        scriptHandler.UIManager.UISideHandlerLP1.OnEnterAnimation();
    }

    public void OnClickBackButtonOP()
    {
        // Effect
        scriptHandler.AudioHandler.OnClickButton();

        // Update
        CurrentDirection = EDirection.Right;

        // Animation
        OnExitAnimation();
        scriptHandler.UIManager.UIModeHandler.OnEnterAnimation();
    }

    /// <summary>
    /// Builds the single-player pairing: player one takes currentModel and the AI takes the other
    /// symbol. For example, "PlayerO" gives the AI "PlayerX", and any value other than "PlayerX"
    /// also gives the AI "PlayerX".
    /// </summary>
    public void OnClickContinueButtonSP()
    {
        // Effect
        scriptHandler.AudioHandler.OnClickButton();

        // Update
        CurrentDirection = EDirection.Left;
        scriptHandler.PlayerHandler.Player1Model = currentModel;
        scriptHandler.PlayerHandler.Player1Type = EPlayerType.Player1;
        if (currentModel == "PlayerX")
            scriptHandler.PlayerHandler.Player2Model = "PlayerO";
        else
            scriptHandler.PlayerHandler.Player2Model = "PlayerX";
        scriptHandler.PlayerHandler.Player2Type = EPlayerType.AI;
        scriptHandler.PlayerHandler.Player1Name = scriptHandler.StorageSystem.data.Player1Name;
        scriptHandler.PlayerHandler.Player2Name = "AI";

        // Animation
        OnExitAnimation();
        scriptHandler.UIManager.UICoinTossHandler.CurrentDirection = EDirection.Right;
        scriptHandler.UIManager.UICoinTossHandler.OnEnterAnimation();
    }

    /// <summary>
    /// Records only player one; player two's data is filled in by the second local panel.
    /// </summary>
    public void OnClickContinueButtonLP1()
    {
        // Effect
        scriptHandler.AudioHandler.OnClickButton();

        // Update
        CurrentDirection = EDirection.Left;
        scriptHandler.PlayerHandler.Player1Model = currentModel;
        scriptHandler.PlayerHandler.Player1Type = EPlayerType.Player1;
        scriptHandler.PlayerHandler.Player1Name = scriptHandler.StorageSystem.data.Player1Name;

        // Animation
        OnExitAnimation();
        // The direction is set before calling OnEnterAnimation because its inner OnExit reads
        // CurrentDirection to choose the starting side.
        scriptHandler.UIManager.UISideHandlerLP2.CurrentDirection = EDirection.Right;
        scriptHandler.UIManager.UISideHandlerLP2.OnEnterAnimation();
    }

    /// <summary>
    /// Records player two, then hands over to the coin toss exactly as the single-player continue
    /// does.
    /// </summary>
    public void OnClickContinueButtonLP2()
    {
        // Effect
        scriptHandler.AudioHandler.OnClickButton();

        // Update
        CurrentDirection = EDirection.Left;
        scriptHandler.PlayerHandler.Player2Model = currentModel;
        scriptHandler.PlayerHandler.Player2Type = EPlayerType.Player2;
        scriptHandler.PlayerHandler.Player2Name = scriptHandler.StorageSystem.data.Player2Name;

        // Animation
        OnExitAnimation();
        scriptHandler.UIManager.UICoinTossHandler.CurrentDirection = EDirection.Right;
        scriptHandler.UIManager.UICoinTossHandler.OnEnterAnimation();
    }

    /// <summary>
    /// Both arrows call this, and with only two symbols it simply toggles. The new symbol goes into
    /// the slot for this panel's player type; any other type toggles nothing.
    /// </summary>
    private void UpdateSideOnDirectionChange()
    {
        if (currentPlayerType == EPlayerType.Player1)
        {
            ChangePlayerModel();
            scriptHandler.PlayerHandler.Player1Model = currentModel;
        }
        else if (currentPlayerType == EPlayerType.Player2)
        {
            ChangePlayerModel();
            scriptHandler.PlayerHandler.Player2Model = currentModel;
        }
    }

    /// <summary>
    /// Flips X to O or O to X, but flips back if the result equals Player1Model. For example, with
    /// Player1Model "PlayerX" and currentModel "PlayerO", the flip to X matches and returns to O,
    /// so only the pop plays. On the player-one panel, Player1Model still holds the old symbol at
    /// the check, so the flip always goes through.
    /// </summary>
    private void ChangePlayerModel()
    {
        // Killing the running tween stops an unfinished pop from fighting the reset to zero and
        // the new scale-up.
        this.sideObject.transform.DOKill();
        this.sideObject.transform.localScale = Vector3.zero;
        if (this.currentModel == "PlayerX")
        {
            this.sideTextElement.text = "O";
            this.sideShadowTextElement.text = "O";
            this.currentModel = "PlayerO";
            if (scriptHandler.PlayerHandler.Player1Model == this.currentModel)
            {
                this.sideTextElement.text = "X";
                this.sideShadowTextElement.text = "X";
                this.currentModel = "PlayerX";
            }
        }
        else if (this.currentModel == "PlayerO")
        {
            this.sideTextElement.text = "X";
            this.sideShadowTextElement.text = "X";
            this.currentModel = "PlayerX";
            if (scriptHandler.PlayerHandler.Player1Model == this.currentModel)
            {
                this.sideTextElement.text = "O";
                this.sideShadowTextElement.text = "O";
                this.currentModel = "PlayerO";
            }
        }
        this.sideObject.transform.DOScale(1, nameScaleTime).SetEase(Ease.OutBack);
    }


    /// <summary>
    /// Press feedback: the arrow snaps to 0.8 scale and springs back to 1.
    /// </summary>
    public void OnClickLeftDirectionButton()
    {
        // Effect
        scriptHandler.AudioHandler.OnClickButton();

        this.leftDirectionButtonObject.transform.DOKill();
        this.leftDirectionButtonObject.transform.localScale = Vector3.one * 0.8f;
        this.leftDirectionButtonObject.transform.DOScale(1, nameScaleTime).SetEase(Ease.OutBack);

        UpdateSideOnDirectionChange();
    }

    public void OnClickRightDirectionButton()
    {
        // Effect
        scriptHandler.AudioHandler.OnClickButton();

        this.rightDirectionButtonObject.transform.DOKill();
        this.rightDirectionButtonObject.transform.localScale = Vector3.one * 0.8f;
        this.rightDirectionButtonObject.transform.DOScale(1, nameScaleTime).SetEase(Ease.OutBack);

        UpdateSideOnDirectionChange();
    }

    #endregion

    #region Animations

    /// <summary>
    /// Stops any reveal still running so two sequences never animate the same elements.
    /// </summary>
    private void OnEnableAnimation()
    {
        if (this.coroutine != null)
        {
            StopCoroutine(this.coroutine);
            this.coroutine = null;
        }
        this.coroutine = StartCoroutine(OnEnableUIAnimationSequenceEnumerator());
    }

    /// <summary>
    /// Zero scale lets the coroutine's DOScale(1) grow every element from nothing. After hiding all
    /// elements, the name is made active again at full scale at the origin.
    /// </summary>
    private void OnDisableAnimation()
    {
        // Quick scale down
        DoQuickScale(0);

        // Hide elements
        HideUIElements();

        // Reset name
        nameObject.SetActive(true);
        nameObject.transform.localScale = Vector3.one;
        nameObject.transform.localPosition = Vector3.zero;
    }

    #endregion

    #region Animation_Helpers

    private void HideUIElements()
    {
        nameObject.SetActive(false);
        sideObject.SetActive(false);
        leftDirectionButtonObject.SetActive(false);
        rightDirectionButtonObject.SetActive(false);
        continueButtonObject.SetActive(false);
        backButtonObject.SetActive(false);
    }

    private void ShowUIElements()
    {
        nameObject.SetActive(true);
        sideObject.SetActive(true);
        leftDirectionButtonObject.SetActive(true);
        rightDirectionButtonObject.SetActive(true);
        continueButtonObject.SetActive(true);
        backButtonObject.SetActive(true);
    }

    /// <summary>
    /// Sets every element's scale instantly; no tween is involved.
    /// </summary>
    private void DoQuickScale(float scaleValue)
    {
        // Quick scale down
        nameObject.transform.localScale = Vector3.one * scaleValue;
        sideObject.transform.localScale = Vector3.one * scaleValue;
        leftDirectionButtonObject.transform.localScale = Vector3.one * scaleValue;
        rightDirectionButtonObject.transform.localScale = Vector3.one * scaleValue;
        continueButtonObject.transform.localScale = Vector3.one * scaleValue;
        backButtonObject.transform.localScale = Vector3.one * scaleValue;
    }

    #endregion

    #region Animation_Sequence

    /// <summary>
    /// Clears this panel's own model slot first, so the checks below see only player one's symbol
    /// (empty on the player-one panel). The name then sits at the centre for 0.25 s before rising.
    /// </summary>
    private IEnumerator OnEnableUIAnimationSequenceEnumerator()
    {
        // Cache
        if (currentPlayerType == EPlayerType.Player1)
            scriptHandler.PlayerHandler.Player1Model = "";
        else if (currentPlayerType == EPlayerType.Player2)
            scriptHandler.PlayerHandler.Player2Model = "";

        // Big text animation    
        this.nameObject.SetActive(true);
        this.nameObject.transform.localScale = Vector3.one;
        this.nameObject.transform.localPosition = Vector3.zero;
        yield return waitForSeconds2;
        // The name rises to local y 150 over 0.5 s.
        this.nameObject.transform.DOLocalMoveY(150, nameScaleTime).SetEase(Ease.OutQuad);

        // The reveal depends on Player1Model. If it is empty, the panel pops X, then O, then X and
        // ends on X. If it is "PlayerX", only O is shown. If it is "PlayerO", only X is shown.
        // Each pop is followed by a 0.5 s wait.
        yield return waitForSeconds1;

        // Enablle side 1
        if (scriptHandler.PlayerHandler.Player1Model != "PlayerX")
        {
            this.sideObject.SetActive(true);
            this.sideObject.transform.localScale = Vector3.zero;
            this.sideTextElement.text = "X";
            this.sideShadowTextElement.text = "X";
            this.currentModel = "PlayerX";
            this.sideObject.transform.DOScale(1, nameScaleTime).SetEase(Ease.OutBack);

            yield return waitForSeconds1;
        }

        // Enablle side 2
        if (scriptHandler.PlayerHandler.Player1Model != "PlayerO")
        {
            this.sideObject.SetActive(true);
            this.sideObject.transform.localScale = Vector3.zero;
            this.sideTextElement.text = "O";
            this.sideShadowTextElement.text = "O";
            this.currentModel = "PlayerO";
            this.sideObject.transform.DOScale(1, nameScaleTime).SetEase(Ease.OutBack);

            yield return waitForSeconds1;

            // Enablle side 1
            if (scriptHandler.PlayerHandler.Player1Model != "PlayerX")
            {
                this.sideObject.SetActive(true);
                this.sideObject.transform.localScale = Vector3.zero;
                this.sideTextElement.text = "X";
                this.sideShadowTextElement.text = "X";
                this.currentModel = "PlayerX";
                this.sideObject.transform.DOScale(1, nameScaleTime).SetEase(Ease.OutBack);

                yield return waitForSeconds1;
            }
        }

        // Button
        this.rightDirectionButtonObject.SetActive(true);
        // Both arrows grow together from the zero scale set by DoQuickScale. The continue and back
        // buttons follow, 0.25 s apart.
        this.rightDirectionButtonObject.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);
        this.leftDirectionButtonObject.SetActive(true);
        this.leftDirectionButtonObject.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);

        yield return waitForSeconds2;

        // Continue
        this.continueButtonObject.SetActive(true);
        this.continueButtonObject.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);

        yield return waitForSeconds2;

        // Back
        this.backButtonObject.SetActive(true);
        this.backButtonObject.transform.DOScale(1, buttonScaleTime).SetEase(Ease.OutBack);

        StopCoroutine(coroutine);
    }

    #endregion
}
