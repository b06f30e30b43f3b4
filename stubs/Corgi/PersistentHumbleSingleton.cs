// Stands in for the Corgi Engine (which is not rebuilt here): a singleton component that survives
// level loads, where a newer one replaces (destroys) the older.
using UnityEngine;

public class PersistentHumbleSingleton<T> : MonoBehaviour where T : Component
{
    protected static T _instance;

    /// <summary>
    /// The live instance: the one in the scene, or a new one made on a new object.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    _instance = obj.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(_instance.gameObject);
        }
        _instance = this as T;
        DontDestroyOnLoad(transform.gameObject);
    }
}
