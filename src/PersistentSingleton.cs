using UnityEngine;

/*
 * A component that lives once for the whole run: the first copy is kept across scene loads
 * (DontDestroyOnLoad) and is the Instance; a later copy, from the next scene, destroys itself.
 */
public abstract class PersistentSingleton<T> : MonoBehaviour where T : PersistentSingleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }
}
