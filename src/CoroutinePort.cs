/*
 * Scene singleton. Instance returns the cached object or else searches the scene for one, and can
 * be null if none exists. Awake keeps the first instance and destroys the GameObject of any later
 * duplicate.
 */
using UnityEngine;

public class CoroutinePort : MonoBehaviour
{
    private static CoroutinePort _instance;
    public static CoroutinePort Instance
    {
        get
        {
            if (_instance == null)
            {
                var result = FindAnyObjectByType<CoroutinePort>();

                if (result != null)
                {
                    _instance = result;
                }
            }

            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }
}
