/*
 * Base class that gives each subclass a static Instance, set in Awake. Subclasses override Init
 * instead of Awake, and Instance is null until that Awake runs.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance = null;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.Log(typeof(T).ToString() + " is Null");
            }

            return _instance;
        }
    }

    public void Awake()
    {
        _instance = this as T;
        Init();
    }

    public virtual void Init()
    {

    }
}
