using UnityEngine;

// The scene's one instance of T, found on first use and again after it was destroyed.
public class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
{
    static T _instance;

    public static T I
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }
}
