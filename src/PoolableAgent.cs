/*
 * Links a pooled object back to its PoolManager, so that every time the object is disabled it
 * moves itself from the active list to the inactive list.
 */
using UnityEngine;


public class PoolableAgent : MonoBehaviour
{
    /// <summary>
    /// Write-only from outside; it must be set before the object is first disabled.
    /// </summary>
    public PoolManager PoolManager { private get; set; }


    void OnDisable()
    {
        // Adds the object to InactiveObjects, then removes it from ActiveObjects, keeping the
        // pool's lists in step whoever disables the object.
        this.PoolManager.InactiveObjects.Add(this.gameObject);
        this.PoolManager.ActiveObjects.Remove(this.gameObject);
    }

    void OnDestroy()
    {
        
    }
}
