/*
 * Plays a quick splash on a list of particle objects. Each rests 0.72 units left of its recorded
 * position with zero X scale. In 0.05 seconds it grows to full X scale and slides back into place,
 * then holds. It then collapses to zero X scale and is reset after a second hold.
 * StartWaterParticleEffect stops any running splash coroutine before starting a new one.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WaterParticleEffect : MonoBehaviour
{
    [SerializeField] private List<GameObject> particleList = new List<GameObject>();
    private List<Vector3> particleStartLocalPosition = new List<Vector3>();
    private Vector3 someScale = Vector3.one;
    private readonly float tweenTime = 0.5f;
    private Coroutine coroutine;
    private Vector3 somePosition;
    private WaitForSeconds waitForSeconds;

    private void Start()
    {
        // 0.45 seconds for each of the two holds, so one splash lasts about 0.9 seconds.
        waitForSeconds = new WaitForSeconds(tweenTime * 0.9f);
        for (int i = 0; i < particleList.Count; i++)
        {
            // Recorded before ResetEffect shifts the particles, so these are the resting positions
            // they slide back to.
            particleStartLocalPosition.Add(particleList[i].transform.localPosition);
        }

        ResetEffect();
    }

    public void ResetEffect()
    {
        someScale = Vector3.one;
        someScale.x = 0;
        for (int i = 0; i < particleList.Count; i++)
        {
            somePosition = particleStartLocalPosition[i];
            // Every particle is shifted by the same amount, so each grows out from 0.72 units to
            // its left, e.g. x 1.0 starts at 0.28.
            somePosition.x -= 0.72f;
            particleList[i].transform.localScale = someScale;
            particleList[i].transform.localPosition = somePosition;
        }
    }

    public void StartWaterParticleEffect()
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
            // The 0.05-second tweens are far shorter than the 0.45-second wait, so the particles
            // stay at full size for most of the hold.
            _ = particleList[i].transform.DOScaleX(1, tweenTime * 0.1f);
            _ = particleList[i].transform.DOLocalMove(particleStartLocalPosition[i], tweenTime * 0.1f);
        }

        yield return waitForSeconds;

        for (int i = 0; i < particleList.Count; i++)
        {
            // Shrinks only X, leaving the particles in place until ResetEffect moves them back to
            // their offset.
            _ = particleList[i].transform.DOScaleX(0, tweenTime * 0.1f);
        }

        yield return waitForSeconds;

        ResetEffect();

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }
}
