/*
 * Places a set of platforms and a play-button platform and animates them: the button scales in and
 * out, platforms tween vertically to fixed heights, and the group slides left while a replacement
 * object slides in from the right. Init must run first, as it records the button's scale and
 * places every platform before any animation method runs.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlatformHandler : MonoBehaviour
{
    [SerializeField] private List<GameObject> platforms = new List<GameObject>();
    [SerializeField] private GameObject buttonPlatform;
    [SerializeField] private GameObject resetPlatformObject;
    [SerializeField] private GameObject slotLineObject;
    private readonly float maxHeight = -3.2f;
    private readonly float minHeight = -3.2f;
    private readonly float buttonHeight = -3.2f;
    private readonly float resetTweenTime = 0.5f;
    private readonly float tweenTimeButton = 0.5f;
    private Vector3 resetPlatformPosition = new Vector3();
    private Vector3 startScalePlatform = new Vector3();
    private bool isInitialized;

    public void Init()
    {
        if (buttonPlatform != null)
        {
            // Stores the designed button scale, which the enter animation grows back to, then
            // starts from scale 0.
            startScalePlatform = buttonPlatform.transform.localScale;
            buttonPlatform.transform.localScale = Vector3.zero;
        }
        foreach (GameObject platform in platforms)
        {
            // All three heights are -3.2, so both branches place platforms at the same y; only the
            // field read differs.
            if (platform != buttonPlatform)
            {
                Vector3 somePosition = platform.transform.position;
                somePosition.y = minHeight;
                platform.transform.position = somePosition;
                somePosition = Vector3.zero;
            }
            else
            {
                Vector3 somePosition = platform.transform.position;
                somePosition.y = buttonHeight;
                platform.transform.position = somePosition;
                somePosition = Vector3.zero;
            }
        }
        isInitialized = true;
    }
    public void OnEnterAnimationPlayButton()
    {
        if (!isInitialized)
            return;
        buttonPlatform.transform.DOScale(startScalePlatform, tweenTimeButton).SetEase(Ease.OutBack);
    }
    public void OnExitAnimationPlayButton()
    {
        if (!isInitialized)
            return;
        buttonPlatform.transform.DOScale(0, tweenTimeButton).SetEase(Ease.OutQuad);
    }
    public void OnEnterAnimationPlatform()
    {
        if (!isInitialized)
            return;
        // The computed value goes to DOMoveY as a duration: the gap between |y| and |maxHeight|
        // divided by a random 1 to 1.5, e.g. y = -8 gives 4.8 / 1.2 = 4 s, and a platform already
        // at -3.2 gets 0. The button platform is included here too.
        foreach (GameObject platform in platforms)
        {
            //calculating speed
            float speed = Mathf.Abs(Mathf.Abs(platform.transform.position.y) - Mathf.Abs(maxHeight)) / UnityEngine.Random.Range(1f, 1.5f);
            //animate the platform
            platform.transform.DOMoveY(maxHeight, speed);


        }
    }
    public void OnExitAnimationPlatform()
    {
        if (!isInitialized)
            return;
        // Same duration formula as the entrance but divided by 20 to 30, so the y = -8 case takes
        // 4.8 / 24 = 0.2 s.
        foreach (GameObject platform in platforms)
        {
            if (platform != buttonPlatform)
            {
                float speed = Mathf.Abs(Mathf.Abs(platform.transform.position.y) - Mathf.Abs(minHeight)) / UnityEngine.Random.Range(20f, 30f);
                platform.transform.DOMoveY(minHeight, speed);
            }
            else
            {
                float speed = Mathf.Abs(Mathf.Abs(platform.transform.position.y) - Mathf.Abs(buttonHeight)) / UnityEngine.Random.Range(20f, 30f);
                platform.transform.DOMoveY(buttonHeight, speed);
            }
        }
    }

    public void PlayExitAnimation()
    {
        // The reset object appears at x = 20 while this group and the slot line snap to x = 0; y
        // and z of resetPlatformPosition are never set, so every target lies on the x axis.
        resetPlatformObject.SetActive(true);
        resetPlatformPosition.x = 20f;
        resetPlatformObject.transform.position = resetPlatformPosition;
        resetPlatformPosition.x = 0;
        transform.position = resetPlatformPosition;
        slotLineObject.transform.position = resetPlatformPosition;
        resetPlatformPosition.x = -20;
        // Vector3 is a struct, so each call takes the x value set just before it: the group and
        // slot line head to -20 and the reset object to 0, all over 0.5 s.
        transform.DOMove(resetPlatformPosition, resetTweenTime).SetEase(Ease.OutQuad);
        slotLineObject.transform.DOMove(resetPlatformPosition, resetTweenTime).SetEase(Ease.OutQuad);
        resetPlatformPosition.x = 0;
        resetPlatformObject.transform.DOMove(resetPlatformPosition, resetTweenTime).SetEase(Ease.OutQuad).OnComplete(ResetAnimation);
    }
    public void ResetAnimation()
    {
        // Killing tweens first stops a still-running slide from overriding the snapped positions;
        // the group and slot line return to x = 0 and the reset object is hidden at x = 20 for the
        // next exit.
        transform.DOKill();
        slotLineObject.transform.DOKill();
        resetPlatformObject.transform.DOKill();
        resetPlatformObject.SetActive(false);
        resetPlatformPosition.x = 20f;
        resetPlatformObject.transform.position = resetPlatformPosition;
        resetPlatformPosition.x = 0;
        transform.position = resetPlatformPosition;
        slotLineObject.transform.position = resetPlatformPosition;
    }
}
