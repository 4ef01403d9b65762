/*
 * Visuals for one door closer. It plays the Open or Close clip with a sound, tracks one of three
 * states, and swaps lamp materials by index. Inactive reuses the silent Open clip and gives
 * disabled lamps the inactive material.
 */
using UnityEngine;

public class DoorCloserAnimations : MonoBehaviour
{
    [SerializeField] private Animation anim;
    [SerializeField] private Renderer[] lamps;
    [SerializeField] private AudioClip enterSound;
    [SerializeField] private AudioClip exitSound;
    [SerializeField] private AudioSource source;
    [SerializeField] private Material enableMat;
    [SerializeField] private Material disableMat;
    [SerializeField] private Material inactiveMat;

    private CloserState _closerState = CloserState.Close;
    public CloserState closerState => _closerState;

    public void PlayClose()
    {
        source.clip = enterSound;
        source.Play();
        anim.Play("Close");
        _closerState = CloserState.Close;
    }

    public void PlayOpen()
    {
        source.clip = exitSound;
        // The delay is given in samples: 0 to 0.05 s times 44100 is 0 to 2205 samples. Closers
        // that open together therefore start their sounds slightly apart.
        source.Play((ulong)(Random.Range(0f, 0.05f) * 44100));
        anim.Play("Open");
        _closerState = CloserState.Open;
    }

    public void PlayOpenAsInactive()
    {
        anim.Play("Open");
        _closerState = CloserState.Inactive;
    }

    /// <summary>
    /// The index must be within lamps, or the array access throws.
    /// </summary>
    public void DoLampEnable(int index)
    {
        lamps[index].material = enableMat;
    }

    public void DoLampDisable(int index)
    {
        // The disabled material depends on the current state, so a lamp disabled before the state
        // changes keeps the previous state's material.
        lamps[index].material = _closerState == CloserState.Inactive ? inactiveMat : disableMat;
    }

    public enum CloserState
    {
        Inactive,
        Close,
        Open
    }
}
