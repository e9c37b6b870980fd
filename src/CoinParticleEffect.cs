/*
 * Plays a short burst on a list of particle objects. Each rests at the local origin with zero X
 * scale. It grows to full X scale while sliding back to the position it had at Start. Then it
 * shrinks to zero X scale and is reset. StartCoinParticleEffect stops any running burst coroutine
 * before starting a new one.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CoinParticleEffect : MonoBehaviour
{
    [SerializeField] private List<GameObject> particleList = new List<GameObject>();
    private List<Vector3> particleStartLocalPosition = new List<Vector3>();
    private Vector3 someScale = Vector3.one;
    private readonly float tweenTime = 0.3f;
    private Coroutine coroutine;
    private WaitForSeconds waitForSeconds;

    private void Start()
    {
        // 0.18 seconds, the length of the grow phase; the same wait also covers the 0.12-second
        // shrink.
        waitForSeconds = new WaitForSeconds(tweenTime * 0.6f);
        for (int i = 0; i < particleList.Count; i++)
        {
            // Recorded before ResetEffect moves everything to the origin, so these are the layout
            // positions the burst returns to.
            particleStartLocalPosition.Add(particleList[i].transform.localPosition);
        }

        ResetEffect();
    }

    public void ResetEffect()
    {
        // Only X is collapsed, so hidden particles have scale (0, 1, 1).
        someScale = Vector3.one;
        someScale.x = 0;
        for (int i = 0; i < particleList.Count; i++)
        {
            particleList[i].transform.localScale = someScale;
            particleList[i].transform.localPosition = Vector3.zero;
        }
    }

    public void StartCoinParticleEffect()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        coroutine = StartCoroutine(EffectEnumerator());
    }

    private IEnumerator EffectEnumerator()
    {
        for (int i = 0; i < particleList.Count; i++)
        {
            // Every particle starts at once; the loop only launches tweens and does not wait.
            _ = particleList[i].transform.DOScaleX(1, tweenTime * 0.6f);
            _ = particleList[i].transform.DOLocalMove(particleStartLocalPosition[i], tweenTime * 0.6f);
        }

        yield return waitForSeconds;

        for (int i = 0; i < particleList.Count; i++)
        {
            _ = particleList[i].transform.DOScaleX(0, tweenTime * 0.4f);
        }

        yield return waitForSeconds;

        ResetEffect();

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }
}
