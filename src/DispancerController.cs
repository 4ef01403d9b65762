/*
 * Plays the dispenser sound and sets its open flag in the Animator. DispancerOpen and
 * DispancerClose only raise events and change no state.
 */
using UnityEngine;

public class DispancerController : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private AudioSource audioSource;

    private static readonly int _dispancerState = Animator.StringToHash("IsOpenDispancer");

    public event System.Action OnDispancerOpen;
    public event System.Action OnDispancerClose;

    /// <summary>
    /// The sound plays on both opening and closing.
    /// </summary>
    public void SetDispancerOpen(bool dispancerOpen)
    {
        audioSource.Play();
        animator.SetBool(_dispancerState, dispancerOpen);
    }

    public void DispancerOpen()
    {
        OnDispancerOpen?.Invoke();
    }

    public void DispancerClose()
    {
        OnDispancerClose?.Invoke();
    }

}
