/*
 * Moves a camera rig between fixed poses. Each pose has a position, a rotation and an orthographic
 * size for the start, menu, game and over states. OnStart snaps to the start pose at once.
 * ManageCameraPosition eases to another pose with an OutQuad curve over 0.7 seconds. Both log an
 * error and do nothing until Init has run.
 */
using DG.Tweening;
using UnityEngine;

public class CameraHandler : MonoBehaviour
{
    /// <summary>
    /// The start and menu poses are identical, so OnStart followed by a Menu move shows no motion.
    /// </summary>
    private readonly Vector3 startPosition = new Vector3(-30, 5, 10);
    private readonly Vector3 menuPosition = new Vector3(-30, 5, 10);
    private readonly Vector3 gamePosition = new Vector3(-10, 5, -10);
    private readonly Vector3 overPosition = new Vector3(-10, 5, 0);

    /// <summary>
    /// Every pose uses the rotation (30, 45, 0), so only position and size change between states.
    /// </summary>
    private readonly Vector3 startRotation = new Vector3(30, 45, 0);
    private readonly Vector3 menuRotation = new Vector3(30, 45, 0);
    private readonly Vector3 gameRotation = new Vector3(30, 45, 0);
    private readonly Vector3 overRotation = new Vector3(30, 45, 0);

    private readonly float startSize = 5;
    private readonly float menuSize = 5;
    /// <summary>
    /// A size of 3.7 against 5 elsewhere shows 74% of the visible height, zooming in for gameplay.
    /// </summary>
    private readonly float gameSize = 3.7f;
    private readonly float overSize = 5;

    private readonly float menuTweenTime = 0.7f;
    private readonly float gameTweenTime = 0.7f;
    private readonly float overTweenTime = 0.7f;

    private bool isInitialized;
    [SerializeField] private Camera cam;

    public void Init()
    {
        isInitialized = true;
    }

    public void OnStart()
    {
        if (!isInitialized)
        {
            Debug.Log("Error : Not Initialized");
            return;
        }

        transform.position = startPosition;
        transform.eulerAngles = startRotation;
        cam.orthographicSize = startSize;
    }

    public void ManageCameraPosition(ECameraPosition c)
    {
        if (!isInitialized)
        {
            Debug.Log("Error : Not Initialized");
            return;
        }

        // Position, rotation and size tweens start together with the same duration, so they arrive
        // in step; earlier tweens on these properties are not killed here.
        switch (c)
        {
            case ECameraPosition.Menu:
                _ = transform.DOMove(menuPosition, menuTweenTime).SetEase(Ease.OutQuad);
                _ = transform.DORotate(menuRotation, menuTweenTime).SetEase(Ease.OutQuad);
                _ = cam.DOOrthoSize(menuSize, menuTweenTime).SetEase(Ease.OutQuad);
                break;

            case ECameraPosition.Game:
                _ = transform.DOMove(gamePosition, gameTweenTime).SetEase(Ease.OutQuad);
                _ = transform.DORotate(gameRotation, gameTweenTime).SetEase(Ease.OutQuad);
                _ = cam.DOOrthoSize(gameSize, gameTweenTime).SetEase(Ease.OutQuad);
                break;

            case ECameraPosition.Over:
                _ = transform.DOMove(overPosition, overTweenTime).SetEase(Ease.OutQuad);
                _ = transform.DORotate(overRotation, overTweenTime).SetEase(Ease.OutQuad);
                _ = cam.DOOrthoSize(overSize, overTweenTime).SetEase(Ease.OutQuad);
                break;

            // Any other enum value is ignored without logging.
            default:
                break;
        }
    }
}
