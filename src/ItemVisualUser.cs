/*
 * Plays the use animation of each active child of itemParent that has an IItemUseVisualizer; other
 * children are skipped.
 */
using UnityEngine;

public class ItemVisualUser : MonoBehaviour
{
    [SerializeField] Transform itemParent;

    public void UseItem()
    {
        var count = itemParent.childCount;

        for(int i = 0; i < count; i++)
        {
            var child = itemParent.GetChild(i);

            if (child.gameObject.activeInHierarchy && child.TryGetComponent<IItemUseVisualizer>(out var useVisualizer))
            {
                useVisualizer.UseItem();
            }
        }
    }
}
