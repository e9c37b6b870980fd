/*
 * Spawns pooled shapes at a fixed interval and sends each one across the screen. Init finds the
 * world-space top-right screen corner once from the camera. EnableSpawner starts a coroutine that,
 * every spawnTime seconds, takes an object from the pool and sets up its TweenShape. The shape
 * then tweens from above the screen to below it, or the reverse. DisableSpawner stops the
 * coroutine, and neither method acts before Init.
 */
using System.Collections;
using UnityEngine;

public class SpawnerShape : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private string objectTag = "";
    [SerializeField] private float spawnTime = 0.5f;

    private float offsetX = 4;
    private float offsetY1 = 1;
    private float offsetY2 = 8;

    private int randomInterger;

    private Vector3 startRotation;
    private Vector3 randomPosition;
    private Vector3 screenToWorldPosition;
    private GameObject tempGO;
    private Coroutine coroutine;
    private WaitForSeconds waitForSeconds;

    private bool activeSpawner;

    private bool isInitialized;
    private TweenShape tweenShape;

    private ScriptHandler scriptHandler;

    public void Init(ScriptHandler sh)
    {
        scriptHandler = sh;
        activeSpawner = false;
        // Spawned objects get a 45-degree Y rotation, with X and Z left at 0.
        startRotation.y = 45;
        waitForSeconds = new WaitForSeconds(spawnTime);
        // The depth is the camera's distance along z. Only this point's x and y are used later,
        // and they are mirrored for the left and bottom edges.
        screenToWorldPosition = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Mathf.Abs(cam.transform.position.z)));

        isInitialized = true;
    }

    public void EnableSpawner()
    {
        if (!isInitialized)
        {
            return;
        }

        activeSpawner = true;
        coroutine = StartCoroutine(Spawner());
    }

    public void DisableSpawner()
    {
        if (!isInitialized)
        {
            return;
        }

        activeSpawner = false;

        // Clearing activeSpawner alone would end the loop only at its next check after the current
        // wait; stopping the coroutine ends it at once.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    private IEnumerator Spawner()
    {
        while (activeSpawner)
        {
            // Values run from 0 to 100 inclusive: 51 of the 101 (about 50.5%) spawn at the top and
            // move down, the rest spawn at the bottom and move up.
            randomInterger = UnityEngine.Random.Range(0, 101);
            if (randomInterger <= 50)
            {
                // X spans the corner's width plus 4 units on each side; with a corner x of 5 it
                // ranges from -9 to 9. Y is 1 unit above the top edge.
                randomPosition.x = UnityEngine.Random.Range(-screenToWorldPosition.x - offsetX, screenToWorldPosition.x + offsetX);
                randomPosition.y = (screenToWorldPosition.y) + offsetY1;
                // Z is set to -X, so spawn and end points lie on the line z = -x.
                randomPosition.z = -randomPosition.x;

                tempGO = scriptHandler.ObjectPooler.SpawnFromPool(objectTag, randomPosition, startRotation);

                randomPosition.x = UnityEngine.Random.Range(-screenToWorldPosition.x - offsetX, screenToWorldPosition.x + offsetX);
                // End point at a new random X, 8 units below the bottom edge.
                randomPosition.y = -(screenToWorldPosition.y) - offsetY2;
                randomPosition.z = -randomPosition.x;

                // TweenShape.Init returns early after its first call, so a reused pooled object
                // keeps its first ScriptHandler and sorting order.
                tweenShape = tempGO.GetComponent<TweenShape>();
                tweenShape.Init(scriptHandler);
                tweenShape.EnableTween(randomPosition);
            }
            else
            {
                // Mirror of the branch above: starts 8 units below the bottom edge and ends 1 unit
                // above the top.
                randomPosition.x = UnityEngine.Random.Range(-screenToWorldPosition.x - offsetX, screenToWorldPosition.x + offsetX);
                randomPosition.y = -(screenToWorldPosition.y) - offsetY2;
                randomPosition.z = -randomPosition.x;

                tempGO = scriptHandler.ObjectPooler.SpawnFromPool(objectTag, randomPosition, startRotation);

                randomPosition.x = UnityEngine.Random.Range(-screenToWorldPosition.x - offsetX, screenToWorldPosition.x + offsetX);
                randomPosition.y = (screenToWorldPosition.y) + offsetY1;
                randomPosition.z = -randomPosition.x;

                tweenShape = tempGO.GetComponent<TweenShape>();
                tweenShape.Init(scriptHandler);
                tweenShape.EnableTween(randomPosition);
            }

            yield return waitForSeconds;
        }
    }
}
