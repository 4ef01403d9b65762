using UnityEngine;

public static class AudioEffectUnilites
{
    /// <summary>
    /// Plays the clip on a new object that is destroyed when the clip ends.
    /// </summary>
    public static void SpawnAudio(AudioClip clip)
    {
        var source = new GameObject("Audio " + clip?.name).AddComponent<AudioSource>();
        source.clip = clip;
        source.Play();
        Object.Destroy(source.gameObject, clip != null ? clip.length : 0);
    }
}
