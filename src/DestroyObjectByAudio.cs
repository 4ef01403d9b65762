/*
 * Destroys its GameObject once the clip's length has elapsed, or immediately if the source has no
 * clip.
 */
using UnityEngine;

public class DestroyObjectByAudio : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;

    private void Start()
    {
        if (audioSource.clip != null)
        {
            Destroy(gameObject, audioSource.clip.length);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
