// Stands in for the Corgi Engine (which is not rebuilt here): a singleton component that survives
// level loads, where a newer one replaces (destroys) the older.
using UnityEngine;

public class PersistentHumbleSingleton<T> : PersistentSingleton<T> where T : Component
{
    protected override void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(_instance.gameObject);
        }
        _instance = this as T;
        DontDestroyOnLoad(transform.gameObject);
    }
}
