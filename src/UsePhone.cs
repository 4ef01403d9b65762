/*
 * Phone animations. Both sides lift the phone into the hand, but choosing a card has no effect on
 * the card. The player path only fires ItemCall, and the enemy path does nothing.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using UnityEngine;
using DG.Tweening;

public class UsePhone : IItemUseStrategy
{
    private static readonly int _usePhone = Animator.StringToHash("GetPhone");
    private static readonly int _itemCall = Animator.StringToHash("ItemCall");

    public void UseItemPlayer(PlayShootAnimations animations, ItemVisual item)
    {
        animations.ShotAnimator.SetTrigger(_usePhone);

        // The world pose is kept on reparent, so the item glides from the table to ItemTarget over
        // durationUpItem before ItemCall fires.
        item.transform.parent = animations.ItemTarget;

        DOTween.Sequence()

            .Append(item.transform.DOLocalMove(Vector3.zero, item.Item.durationUpItem))
            .Join(item.transform.DOLocalRotateQuaternion(Quaternion.identity, item.Item.durationUpItem))

            .AppendCallback(
            () =>
            {
                animations.ShotAnimator.SetTrigger(_itemCall);
            });
    }

    public void SelectCardPlayer(PlayShootAnimations animations, CardView card, ItemVisual item)
    {
        animations.ShotAnimator.SetTrigger(_itemCall);
        return;
    }

    public void UseItemEnemy(EnemyShootAnimator animations, ItemVisual item)
    {
        animations.ShotAnimator.SetTrigger(_usePhone);

        // There is a 1 s delay before the phone is attached to phoneTarget, then 0.5 s to reach
        // its origin.
        DOTween.Sequence()
            .AppendInterval(1f)
            .AppendCallback(() =>
            {
                item.transform.parent = animations.phoneTarget;
            })

            .Append(item.transform.DOLocalMove(Vector3.zero, 0.5f))
            .Join(item.transform.DOLocalRotateQuaternion(Quaternion.identity, 0.5f));
    }

    public void SelectCardEnemy(EnemyShootAnimator animations, CardView card, ItemVisual item)
    {
        return;
    }
}
