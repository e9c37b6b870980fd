/*
 * Moves mainObject among the local positions of the go transforms while fishCenterPoint yaws back
 * and forth in a loop. A coroutine picks each target in three steps. First it takes a random point
 * between two distinct go points. Then it pulls that point a random amount toward the centre of
 * their bounding box. A child object, tempGO, is aimed to get the facing angles, and mainObject
 * turns before it moves. Both durations are distance divided by speed. The helpers pass timings
 * and waits to the coroutine through shared fields.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class CenterPoint : MonoBehaviour
{
    public Transform[] go;
    public Transform mainObject;
    public Transform fishCenterPoint;
    private float moveSpeed = 0.25f;
    private float rotateSpeed = 0.1f;
    private float bodyTweenTime = 0.5f;

    private GameObject tempGO;

    private Vector3 centroid;
    private Vector3 minPoint;
    private Vector3 maxPoint;
    private Vector3 pos;

    private int randomInt1, randomInt2;
    private Vector3 randomPosition1, randomPosition2;

    private float moveTweenTime, rotateTweenTime;

    private Sequence sequence;
    private WaitForSeconds waitForSeconds1, waitForSeconds2;

    private void Start()
    {
        tempGO = new GameObject("tempGO");
        tempGO.transform.SetParent(transform);
        // rotateTweenTime is still 0 here, but FindRandomPosition replaces this wait before the
        // coroutine first yields it.
        waitForSeconds1 = new WaitForSeconds(rotateTweenTime);

        _ = StartCoroutine(UpdateMainObject());

        sequence = DOTween.Sequence();
        // Yaws from -5 to 5 degrees and back, 0.25 seconds per leg, forever.
        _ = sequence.Append(fishCenterPoint.DOLocalRotate(Vector3.up * -5, bodyTweenTime / 2));
        _ = sequence.Append(fishCenterPoint.DOLocalRotate(Vector3.up * 5, bodyTweenTime / 2));
        _ = sequence.SetLoops(-1);
    }

    /// <summary>
    /// Returns the centre of the axis-aligned bounding box of the local positions, not their mean:
    /// for x values 0, 1 and 10 it gives 5. Needs at least one target, and it overwrites the shared
    /// minPoint and maxPoint.
    /// </summary>
    private Vector3 FindCentroid(Transform[] targets)
    {
        minPoint = targets[0].localPosition;
        maxPoint = targets[0].localPosition;

        for (int i = 1; i < targets.Length; i++)
        {
            pos = targets[i].localPosition;
            if (pos.x < minPoint.x)
            {
                minPoint.x = pos.x;
            }

            if (pos.x > maxPoint.x)
            {
                maxPoint.x = pos.x;
            }

            if (pos.y < minPoint.y)
            {
                minPoint.y = pos.y;
            }

            if (pos.y > maxPoint.y)
            {
                maxPoint.y = pos.y;
            }

            if (pos.z < minPoint.z)
            {
                minPoint.z = pos.z;
            }

            if (pos.z > maxPoint.z)
            {
                maxPoint.z = pos.z;
            }
        }

        centroid = minPoint + 0.5f * (maxPoint - minPoint);

        return centroid;
    }

    private Vector3 FindRandomPosition(Transform[] targets, Vector3 centroid)
    {
        randomInt1 = UnityEngine.Random.Range(0, targets.Length);
        minPoint = targets[randomInt1].localPosition;

        randomInt2 = randomInt1;
        // Redraws until the two indices differ, so go needs at least two entries for this loop to
        // end.
        while (randomInt1 == randomInt2)
        {
            randomInt2 = UnityEngine.Random.Range(0, targets.Length);
        }

        maxPoint = targets[randomInt2].localPosition;

        // Example: picks at x 0 and 4 with value 0.5 give 2; with a centre at 6 and value 0.5 the
        // target is 4.
        randomPosition1 = Vector3.Lerp(maxPoint, minPoint, UnityEngine.Random.value);
        randomPosition2 = Vector3.Lerp(randomPosition1, centroid, UnityEngine.Random.value);

        // The negated direction from mainObject to the target becomes tempGO's right axis;
        // tempGO's angles are then used as mainObject's rotation target.
        tempGO.transform.right = -(randomPosition2 - mainObject.localPosition).normalized;

        // Duration is distance over speed, so a 1-unit hop takes 4 seconds. The rotate time uses
        // the gap between two unit vectors (0 to 2), so a full reversal takes 20 seconds.
        moveTweenTime = Vector3.Distance(mainObject.localPosition, randomPosition2) / moveSpeed;
        rotateTweenTime = Vector3.Distance(mainObject.right, tempGO.transform.right) / rotateSpeed;
        waitForSeconds1 = new WaitForSeconds(rotateTweenTime);
        waitForSeconds2 = new WaitForSeconds(moveTweenTime);

        return randomPosition2;
    }

    private IEnumerator UpdateMainObject()
    {
        // Ends once mainObject is destroyed, since Unity objects compare equal to null after
        // destruction.
        while (mainObject != null)
        {
            randomPosition2 = FindRandomPosition(go, FindCentroid(go));

            // Each tween lasts exactly as long as the wait after it, so turning finishes before
            // moving starts.
            _ = mainObject.DOLocalRotate(tempGO.transform.eulerAngles, rotateTweenTime);
            yield return waitForSeconds1;

            _ = mainObject.DOLocalMove(randomPosition2, moveTweenTime);
            yield return waitForSeconds2;
        }
    }
}
