/*
 * Nudges a UI element 5 units right and back in an endless linear loop while the component is
 * enabled, always starting from the anchored position captured in Awake.
 */
using DG.Tweening;
using UnityEngine;

public class ArrowKeyLoopTween : MonoBehaviour
{
    [SerializeField] private RectTransform rectTransform;
    private readonly float tweenTime = 0.3f;
    private Sequence sequence;
    private Vector3 startPositon;

    private void Awake()
    {
        startPositon = rectTransform.anchoredPosition;
    }

    private void OnEnable()
    {
        rectTransform.anchoredPosition = startPositon;

        // An earlier sequence is killed before a new one is built, so disabling and re-enabling
        // never stacks two loops on the same RectTransform.
        if (sequence != null)
        {
            _ = sequence.Kill();
        }

        sequence = DOTween.Sequence();
        _ = sequence.Append(rectTransform.DOAnchorPosX(startPositon.x + 5, tweenTime).SetEase(Ease.Linear));
        _ = sequence.Append(rectTransform.DOAnchorPosX(startPositon.x, tweenTime).SetEase(Ease.Linear));
        // -1 loops forever; one cycle is two 0.3-second legs, 0.6 seconds in all.
        _ = sequence.SetLoops(-1);
    }

    private void OnDisable()
    {
        rectTransform.anchoredPosition = startPositon;

        if (sequence != null)
        {
            _ = sequence.Kill();
        }

        _ = rectTransform.DOKill();
    }
}
