/*
 * Shows two ways to write the same DOTween animation. A shortcut DOMove on cubeA and a generic
 * DOTween.To getter/setter on cubeB each move their cube by (-2, 2, 0) from its start, then yoyo
 * back forever.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    private void Start()
    {

        DOTween.Init(recycleAllByDefault : false , useSafeMode : true , logBehaviour : LogBehaviour.ErrorsOnly);

        //Demo Dotween 1
        {
            cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
        }

        //Demo Dotween 2
        {
            DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
        }
    }
}
