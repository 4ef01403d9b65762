/*
 * Spawns an item's visual at the spawn point, registers it in the player's table slot, and
 * triggers the drop animation. DropItem later detaches that visual and tweens it to the target.
 * CreateItem must come first, because DropItem uses _visual and then clears it.
 */
using UnityEngine;
using DG.Tweening;
using CardGame.Cards.World;
using CardGame.Core;

public class ItemVisualController : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private Transform spawnTarget;
    [SerializeField] private Transform target;
    [SerializeField] private float itemMoveDuration;

    private static readonly int DropAnim = Animator.StringToHash("DropItem");
    private Transform _visual;

    public void CreateItem(int index ,Item item, Player pl)
    {
        // The rotation combines the turn that aligns up with the item's spawn axis and a random
        // turn of -30 to 30 degrees about that axis.
        ItemVisual visual = Instantiate(item.prefab, spawnTarget.position, Quaternion.FromToRotation(Vector3.up, item.rotateSpawnAxis) * Quaternion.AngleAxis(Random.Range(-30f, 30f), item.rotateSpawnAxis));
        // Parented under spawnTarget, so it moves with spawnTarget until DropItem detaches it.
        visual.transform.parent = spawnTarget;
        visual.name = "TestItem";
        pl.LoadVisualToTable(index, visual);

        _visual = visual.transform;

        animator.SetTrigger(DropAnim);
    }

    public void DropItem()
    {
        _visual.parent = null;
        _visual.DOMove(target.position, itemMoveDuration);
        _visual = null;
    }
}
