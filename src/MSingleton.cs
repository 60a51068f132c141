using UnityEngine;

/// <summary>
/// One instance per type: the one whose Awake ran, else the scene's, else a new object made for it.
/// </summary>
public class MSingleton<T> : MonoBehaviour where T : MSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    protected void Awake()
    {
        instance = (T)this;
    }
}
