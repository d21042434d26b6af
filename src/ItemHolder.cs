/*
 * Keeps one pool per ball prefab: Get hands out a ball for a prefab index, reusing a deactivated
 * one when there is one, and Put hands it back, picking the pool by the index stored on the ball.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemHolder : Singleton<ItemHolder> {
    [SerializeField]
    Ball[] prefabs;

    Pool <Ball> [] pools;

    private bool isInitialized;

    public int Length {
        get { return prefabs.Length; }
    }

    /// <summary>
    /// Built lazily on the first Get or Put.
    /// </summary>
    void Initialize () {
        pools = new Pool <Ball> [prefabs.Length];
        for (int i = 0; i < prefabs.Length; i++) {
            pools[i] = new Pool <Ball> (prefabs[i]);
        }

        isInitialized = true;
    }

    public Ball Get (int index) {
        if (!isInitialized) {
            Initialize ();
        }

        Ball toReturn = pools[index].Get ();
        // Tags the ball so Put returns it to the same pool.
        toReturn.index = index;
        return toReturn;
    }

    public void Put (Ball item) {
        if (!isInitialized) {
            Initialize ();
        }

        pools[item.index].Put (item);
    }
}

/// <summary>
/// Queue of deactivated instances; Get instantiates a copy of sample only when the queue is empty.
/// </summary>
public class Pool <T> where T : MonoBehaviour {
    private Queue <T> items;

    private T sample;

    public Pool (T sample) {
        this.sample = sample;
        items = new Queue <T> ();
    }

    public T Get () {
        if (items.Count > 0) {
            T toReturn = items.Dequeue ();
            toReturn.gameObject.SetActive (true);
            return toReturn;
        }

        return GameObject.Instantiate(sample);
    }

    public void Put (T item) {
        item.gameObject.SetActive (false);
        items.Enqueue (item);
    }
}
