/*
 * Holds the serialized references to every UI screen handler and exposes them through read-only
 * properties, which other code reaches as ScriptHandler's UIManager. Init passes the shared
 * ScriptHandler to each handler in a fixed order.
 */
#region


using UnityEngine;

#endregion

public class UIManager : MonoBehaviour
{
    #region Fields
    public UIMenuHandler UIMenuHandler => menuHandler;
    public UIModeHandler UIModeHandler => modeHandler;
    public UISideHandler UISideHandlerSP => sideHandlerSP;
    public UISideHandler UISideHandlerLP1 => sideHandlerLP1;
    public UISideHandler UISideHandlerLP2 => sideHandlerLP2;
    public UIGameHandler UIGameHandler => gameHandler;
    public UIOptionHandler UIOptionHandler => optionHandler;
    public UICoinTossHandler UICoinTossHandler => coinTossHandler;

    [SerializeField] private UIMenuHandler menuHandler;
    [SerializeField] private UIModeHandler modeHandler;
    [SerializeField] private UISideHandler sideHandlerSP;
    [SerializeField] private UISideHandler sideHandlerLP1;
    [SerializeField] private UISideHandler sideHandlerLP2;
    [SerializeField] private UIGameHandler gameHandler;
    [SerializeField] private UIOptionHandler optionHandler;
    [SerializeField] private UICoinTossHandler coinTossHandler;

    private ScriptHandler scriptHandler;
    #endregion

    #region Setup
    /// <summary>
    /// Every handler gets the same ScriptHandler. The game handler comes last, and its Init hides
    /// its panel and turns off input through scriptHandler.
    /// </summary>
    public void Init(ScriptHandler sh)
    {
        scriptHandler = sh;

        menuHandler.Init(scriptHandler);
        optionHandler.Init(scriptHandler);
        modeHandler.Init(scriptHandler);
        sideHandlerSP.Init(scriptHandler);
        sideHandlerLP1.Init(scriptHandler);
        sideHandlerLP2.Init(scriptHandler);
        coinTossHandler.Init(scriptHandler);
        gameHandler.Init(scriptHandler);
    }
    #endregion
}
