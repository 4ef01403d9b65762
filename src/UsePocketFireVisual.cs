/*
 * UseItem only starts the lighter's Use animation; the fire effect plays only when EnableFire is
 * called separately.
 */
using UnityEngine;
using UnityEngine.VFX;

public class UsePocketFireVisual : MonoBehaviour, IItemUseVisualizer
{
    [SerializeField] Animator _animator;
    [SerializeField] VisualEffect _vfx;

    static int _use = Animator.StringToHash("Use");
    public void UseItem()
    {
        _animator.SetTrigger(_use);
    }

    public void EnableFire()
    {
        _vfx.Play();
    }

}
