/*
 * Builds a fixed-size queue of inactive copies for each pool tag under its own child object, then
 * hands them out in rotation: each spawn takes the front object, activates and places it, and puts
 * it back at the end. Objects carry their tag as their name, which is how the deactivate methods
 * find their queue again. The pooler can also slide itself, with all pooled objects, to the left
 * and snap back.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ObjectPooler : MonoBehaviour
{
    [System.Serializable]
    public class Pool
    {
        public string tag;
        public GameObject prefab;
        public int size;
    }

    public List<Pool> pools;
    public Dictionary<string, Queue<GameObject>> poolDictionary;
    private readonly float resetTweenTime = 0.5f;
    private Vector3 somePosition = new Vector3();
    private bool isInitialized;

    public void Init()
    {
        if (isInitialized)
            return;
        poolDictionary = new Dictionary<string, Queue<GameObject>>();
        foreach (Pool pool in pools)
        {
            Queue<GameObject> gameObjectPool = new Queue<GameObject>();
            GameObject poolParentObject = new GameObject(pool.tag);
            poolParentObject.transform.SetParent(transform);
            for (int i = 0; i < pool.size; i++)
            {
                GameObject gameObject = Instantiate(pool.prefab, poolParentObject.transform);
                // The name is the lookup key DeactiveObjectFromPool uses, so renaming a spawned
                // object breaks its return.
                gameObject.name = pool.tag;
                gameObject.SetActive(false);
                gameObjectPool.Enqueue(gameObject);
            }
            // A repeated tag makes Add throw ArgumentException.
            poolDictionary.Add(pool.tag, gameObjectPool);
        }
        isInitialized = true;
    }

    public GameObject SpawnFromPool (string tag, Vector3 position, Vector3 eulerAngles)
    {
        if (!poolDictionary.ContainsKey(tag))
        {
            Debug.LogWarning("object of tag " + tag +" not in the pool list");
            return null;
        }
        // Queue length never changes, so once all copies are active the oldest one is moved and
        // reused; a pool of size 0 makes Dequeue throw InvalidOperationException.
        GameObject gameObject = poolDictionary[tag].Dequeue();
        gameObject.SetActive(true);
        gameObject.transform.position = position;
        gameObject.transform.eulerAngles= eulerAngles;
        poolDictionary[tag].Enqueue(gameObject);
        return gameObject;
    }
    public void DeactiveObjectFromPool (GameObject gameObject)
    {
        string tag = gameObject.name;
        if (!poolDictionary.ContainsKey(tag))
        {
            Debug.LogWarning("object of pool tag " + tag + " not in the pool list");
            return;
        }
        // Only objects actually in that tag's queue are deactivated; other objects with a matching
        // name are ignored.
        if (poolDictionary[tag].Contains(gameObject))
        {
            gameObject.SetActive(false);
            gameObject.transform.position = Vector3.zero;
        }
    }
    public void DeactiveAllObjectFromPool (string tag)
    {
        if (!poolDictionary.ContainsKey(tag))
        {
            Debug.LogWarning("object of pool tag " + tag + " not in the pool list");
            return;
        }
        foreach(GameObject gameObject in poolDictionary[tag])
        {
            gameObject.SetActive(false);
            gameObject.transform.position = Vector3.zero;
        }
    }

    public void PlayExitAnimation()
    {
        somePosition.x = 0;
        transform.position = somePosition;
        somePosition.x = -20;
        // Moves from x = 0 to x = -20 over 0.5 s with y and z at 0, since only x is ever set;
        // ResetAnimation then returns it to the origin.
        transform.DOMove(somePosition, resetTweenTime).SetEase(Ease.OutQuad).OnComplete(ResetAnimation);
    }
    public void ResetAnimation()
    {
        transform.DOKill();
        somePosition.x = 0;
        transform.position = somePosition;
    }
}
