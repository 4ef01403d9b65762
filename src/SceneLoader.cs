using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene switching for scripts and buttons; a scene may hold one, otherwise it is made on first use.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    private static SceneLoader _instance;

    public static SceneLoader Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindAnyObjectByType<SceneLoader>() ?? new GameObject("SceneLoader").AddComponent<SceneLoader>();
            return _instance;
        }
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
