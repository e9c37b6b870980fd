/*
 * Demonstrates a DOTween sequence: the target rises to y 2 while rotating, then flattens its Y
 * scale; a relative X move of 4 spans the whole run, which plays forward and back twice.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;

    private void Start()
    {
        //Demo Dotween 3
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(target.DOMoveY(2, 1));
            sequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
            sequence.Append(target.DOScaleY(0.2f, 1));
            // Duration() is read after the first two steps, giving 2 seconds, and inserting at 0
            // runs this move alongside them.
            sequence.Insert(0, target.DOMoveX(4, sequence.Duration()).SetRelative());
            sequence.SetLoops(4, LoopType.Yoyo);
        }
    }
}
