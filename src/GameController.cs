/*
 * Starts the opening sequence: after the camera's start step, a coroutine plays the mask, flower,
 * play-button and menu entrances one after another.
 */
using System.Collections;
using UnityEngine;

public class GameController : MonoBehaviour
{
    private EModeType modeType;
    private Coroutine coroutine;
    private bool isInitialized;
    private ScriptHandler scriptHandler;

    public EModeType ModeType { get => modeType; set => modeType = value; }

    public void Init (ScriptHandler sh)
    {
        scriptHandler = sh;
        isInitialized = true;
    }
    public void OnStart()
    {
        if (!isInitialized)
            return;
        scriptHandler.CameraHandler.OnStart();
        StartGame();
    }

    public void StartGame()
    {
        // Stopping any running sequence first keeps two openings from interleaving when StartGame
        // is called again.
        if (coroutine != null)
            StopCoroutine(coroutine);
        coroutine = StartCoroutine(StartGameEnumerator());
    }
    IEnumerator StartGameEnumerator()
    {
        scriptHandler.MaskHandler.OnEnterAnimation();
        // The waits stagger the entrances: flowers start 0.35 s after the mask, and the button and
        // menu start 0.85 s after it.
        yield return new WaitForSeconds(0.35f);
        scriptHandler.FlowerHandler.OnEnterAnimation();
        yield return new WaitForSeconds(0.50f);
        scriptHandler.PlatformHandler.OnEnterAnimationPlayButton();
        scriptHandler.UIManager.UIMenuHandler.OnEnter();
    }
}
