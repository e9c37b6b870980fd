/*
 * Grows this object from scale zero to three times unit scale for the entrance and shrinks it back
 * to zero for the exit, each with a one-second eased tween.
 */
using UnityEngine;
using DG.Tweening;

public class MaskHandler : MonoBehaviour
{
    private readonly float endSize = 3;
    private readonly float tweenTimeIn = 1;
    private readonly float tweenTimeOut = 1;
    private bool isInitialized;
    public void Init()
    {
        isInitialized = true;
    }
    void Start()
    {
        // Runs after ScriptHandler's Awake has called Init, so the mask starts hidden at scale
        // zero.
        ResetScript();
    }
    void ResetScript()
    {
        if (!isInitialized)
            return;
        transform.localScale = Vector3.zero;
    }
    public void OnEnterAnimation()
    {
        if (!isInitialized)
            return;
        ResetScript();
        transform.DOScale(Vector3.one * endSize, tweenTimeIn).SetEase(Ease.OutQuad);
    }
    public void OnExitAnimation()
    {
        if (!isInitialized)
            return;
        transform.DOScale(Vector3.zero, tweenTimeOut).SetEase(Ease.OutQuad);
    }
}
