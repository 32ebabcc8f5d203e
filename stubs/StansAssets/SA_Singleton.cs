// Stand-in for Stan's Assets' SA_Singleton: the one scene object of a plugin component, made when first asked for.
using UnityEngine;

public abstract class SA_Singleton<T> : UnionAssets.FLE.EventDispatcher where T : MonoBehaviour
{
    static T s_instance;

    public static T instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = Object.FindObjectOfType<T>();
                if (s_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<T>();
                }
            }
            return s_instance;
        }
    }
}
