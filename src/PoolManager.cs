/*
 * Recycles instances of one prefab. Activate creates poolSize copies, each with a PoolableAgent
 * whose OnDisable moves its object into InactiveObjects. Spawn reuses an inactive object if there
 * is one, and otherwise reuses the oldest active one. The two lists are shared state, changed both
 * here and by the agents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Serializable, so a pool can be set up as a field in the inspector.
/// </summary>
[Serializable]
public class PoolManager
{
    public GameObject Prefab;

    /// <summary>
    /// Number of instances made by Activate; it is also the most that can be active at once.
    /// </summary>
    public int poolSize = 5;
    private bool activated = false;

    /// <summary>
    /// Ordered from oldest to newest spawn, because Awaken appends each object it reuses.
    /// </summary>
    public List<GameObject> ActiveObjects;
    public List<GameObject> InactiveObjects;

    public void Activate()
    {
        activated = true;
        for (int i = 0; i < poolSize; i++)
        {
            // The agent is attached while the instance is still active. Its PoolManager is set
            // before SetActive(false), so the OnDisable call that follows can add the instance to
            // InactiveObjects.
            GameObject instance = UnityEngine.Object.Instantiate(Prefab) as GameObject;
            PoolableAgent agent = instance.AddComponent<PoolableAgent>();
            agent.PoolManager = this;

            agent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Activates on first use if that has not already happened. With poolSize 0 both lists stay
    /// empty and ActiveObjects[0] throws.
    /// </summary>
    public GameObject Spawn(Vector3 position, Quaternion rotation)
    {
        if (!activated)
        {
            Debug.LogWarning("Poolmanager for " + Prefab.name + " was lazy loaded");
            Activate();
        }
        if (InactiveObjects.Count > 0)
        {
            GameObject poolable = InactiveObjects[0];
            Awaken(poolable, position, rotation);
            return poolable;
        }

        // With nothing inactive, the oldest live object is taken and moved to the new position.
        GameObject oldest = ActiveObjects[0];
        Awaken(oldest, position, rotation);
        return oldest;
    }

    /// <summary>
    /// Removes the object from both lists before appending it to ActiveObjects, so it is listed
    /// exactly once whichever list it came from.
    /// </summary>
    void Awaken(GameObject poolable, Vector3 position, Quaternion rotation)
    {
        InactiveObjects.Remove(poolable.gameObject);
        ActiveObjects.Remove(poolable);


        // Activating an object that is already active has no effect, so reusing an active object
        // triggers no agent callback.
        poolable.gameObject.SetActive(true);
        ActiveObjects.Add(poolable);

        poolable.transform.position = position;
        poolable.transform.rotation = rotation;

        // Every particle system under the object restarts from empty, so effects from its last use
        // do not carry over.
        foreach (var x in poolable.GetComponentsInChildren<ParticleSystem>())
        {
            x.Clear();
            x.Play();
        }

        
    }

    /// <summary>
    /// Each SetActive(false) runs the agent's OnDisable, which removes the object from
    /// ActiveObjects; going backward keeps the remaining indexes valid while the list shrinks.
    /// </summary>
    internal void Clear()
    {
        for (int i = ActiveObjects.Count - 1; i >= 0; i--)
        {
            ActiveObjects[i].gameObject.SetActive(false);
            
        }
    }
}
