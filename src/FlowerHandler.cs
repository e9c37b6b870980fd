/*
 * Pops flower objects in and out by scale. Init records each flower's starting X scale and hides
 * it at zero. The enter animation bounces each flower back after a random delay of 0.1 to 0.5
 * seconds. The exit animation shrinks them after a delay of 0.1 to 0.9 seconds. Both do nothing
 * before Init.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FlowerHandler : MonoBehaviour
{
    [SerializeField] private List<GameObject> flowers = new List<GameObject>();
    private readonly float tweenTimeUP = 0.5f;
    private readonly float tweenTimeDOWN = 0.5f;
    private List<float> flowerStartScale;
    private bool isInitialized;

    public void Init()
    {
        flowerStartScale = new List<float>();
        for (int i = 0; i < flowers.Count; i++)
        {
            // Only X is kept and later applied to all axes, so a flower returns at uniform scale
            // equal to its original X.
            flowerStartScale.Add(flowers[i].transform.localScale.x);
            flowers[i].transform.localScale = Vector3.zero;
        }

        isInitialized = true;
    }

    public void OnEnterAnimation()
    {
        if (!isInitialized)
        {
            return;
        }

        int i = 0;
        foreach (GameObject flower in flowers)
        {
            // The index i keeps each flower paired with its recorded scale, in list order.
            _ = flower.transform.DOScale(flowerStartScale[i], tweenTimeUP).SetEase(Ease.OutBounce).SetDelay(Random.Range(0.1f, 0.5f));
            i++;
        }
    }

    public void OnExitAnimation()
    {
        if (!isInitialized)
        {
            return;
        }

        foreach (GameObject flower in flowers)
        {
            _ = flower.transform.DOScale(0, tweenTimeDOWN).SetDelay(Random.Range(0.1f, 0.9f)).SetEase(Ease.OutQuad);
        }
    }
}
