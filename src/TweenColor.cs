/*
 * Cross-fades a sprite between two random palette colours over tweenTime seconds, then returns its
 * object to the pool. Init binds the ScriptHandler once, and EnableTween does nothing before that.
 * DisableTween kills the colour tween and deactivates the object through the pooler.
 */
using DG.Tweening;
using UnityEngine;

public class TweenColor : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private float tweenTime = 2f;
    private Color endColor;

    private bool isInitialized;

    private ScriptHandler scriptHandler;

    public void Init(ScriptHandler sh)
    {
        if (isInitialized)
        {
            return;
        }

        scriptHandler = sh;
        isInitialized = true;
    }

    public void EnableTween()
    {
        if (!isInitialized)
        {
            return;
        }

        if (spriteRenderer != null)
        {
            // Start and end are drawn separately, so they can be the same colour and the fade then
            // shows no change.
            spriteRenderer.color = scriptHandler.ColorHandler.GetRandomFromColorList1();
            endColor = scriptHandler.ColorHandler.GetRandomFromColorList1();

            // Completion calls DisableTween, so the object goes back to the pool on its own after
            // tweenTime.
            _ = spriteRenderer.DOColor(endColor, tweenTime).SetEase(Ease.Linear).OnComplete(DisableTween);
        }
    }

    public void DisableTween()
    {
        if (spriteRenderer != null)
        {
            _ = spriteRenderer.DOKill();
        }

        scriptHandler.ObjectPooler.DeactiveObjectFromPool(gameObject);
    }
}
