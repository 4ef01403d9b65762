/*
 * Fires the phone model's own Use animation trigger when the item is used.
 */
using UnityEngine;

public class UsePhoneVisualizer : MonoBehaviour,IItemUseVisualizer
{
    [SerializeField] Animator animator;

    static int usePhone = Animator.StringToHash("Use");

    public void UseItem()
    {
        animator.SetTrigger(usePhone);
    }
}
