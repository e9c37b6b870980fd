/*
 * Moves a pooled sprite linearly to a given point while fading between two random palette colours
 * at a fixed alpha. It returns the sprite to the pool on arrival. Init binds the ScriptHandler
 * once per instance and gives each new instance the next sorting order. EnableTween needs Init to
 * have run first.
 */
using DG.Tweening;
using UnityEngine;

public class TweenShape : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private float tweenTime = 2f;
    [SerializeField] private float alpha = 0.5f;
    private static int layerOrder = 0;
    private Color startColor;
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
        // The counter is static and shared by every instance: the first gets 0, the next 1, so
        // later shapes draw above earlier ones.
        spriteRenderer.sortingOrder = layerOrder;
        layerOrder += 1;

        isInitialized = true;
    }

    public void EnableTween(Vector3 endPosition)
    {
        endColor = scriptHandler.ColorHandler.GetRandomFromColorList1();
        // Both colours get the same alpha, 0.5 by default, so only the hue changes during the
        // fade.
        endColor.a = alpha;

        if (spriteRenderer != null)
        {
            startColor = scriptHandler.ColorHandler.GetRandomFromColorList1();
            startColor.a = alpha;
            spriteRenderer.color = startColor;

            _ = spriteRenderer.DOColor(endColor, tweenTime).SetEase(Ease.Linear);
        }

        // The move, not the fade, triggers DisableTween; both last tweenTime, so they end
        // together.
        _ = transform.DOMove(endPosition, tweenTime).SetEase(Ease.Linear).OnComplete(DisableTween);
    }

    public void DisableTween()
    {
        // Killing both tweens before deactivation keeps a reused object free of leftover tweens.
        _ = transform.DOKill();

        if (spriteRenderer != null)
        {
            _ = spriteRenderer.DOKill();
        }

        scriptHandler.ObjectPooler.DeactiveObjectFromPool(gameObject);
    }
}
