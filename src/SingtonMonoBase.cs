/*
 * Two singleton bases. SingletonBase builds a plain class with new on the first read of Instance
 * and runs the virtual Init from its constructor. SingletonBaseMono finds or creates a GameObject
 * named after the type and caches its T component.
 */
using UnityEngine;

/// <summary>
/// 单例的基类(非mono)
/// </summary>
public class SingletonBase<T> where T : class, new()
{
    /// <summary>
    /// Init runs inside the constructor, before _instance is assigned, so an Init that reads
    /// Instance would build another T and recurse.
    /// </summary>
    protected SingletonBase()
    {
        Init();
    }

    private static T _instance = null;
    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = new T();

            return _instance;
        }
    }

    public virtual void Init()
    {

    }
}





/// <summary>
/// 单例基类
/// </summary>
public abstract class SingletonBaseMono<T> : MonoBehaviour where T : SingletonBaseMono<T>
{
    protected static T _Instance;

    public static T Instance
    {
        get
        {
            if (null == _Instance)
            {
                // Reuses a scene object named after T, adding the component only if it is absent.
                GameObject obj = GameObject.Find(typeof(T).Name);
                if (obj == null)
                {
                    obj = new GameObject(typeof(T).Name);
                    _Instance = obj.AddComponent<T>();
                }
                else
                {
                    if (obj.GetComponent<T>() == null)
                    {
                        obj.AddComponent<T>();
                    }
                    _Instance = obj.GetComponent<T>();
                }
            }
            return _Instance;
        }
    }
}
