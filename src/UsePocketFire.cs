/*
 * Lighter animations. UseItem* raises it into the hand like the other items. SelectCard* ends with
 * the chosen card being destroyed instead of receiving an ability.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using Cysharp.Threading.Tasks;
using UnityEngine;
using DG.Tweening;

public class UsePocketFire : IItemUseStrategy
{
    private static readonly int _usePocketFire = Animator.StringToHash("GetFire");
    private static readonly int _itemCall = Animator.StringToHash("ItemCall");

    public void UseItemPlayer(PlayShootAnimations animations, ItemVisual item)
    {
        animations.ShotAnimator.SetTrigger(_usePocketFire);

        // Keeps the world pose, so the joined tweens move and rotate the lighter to ItemTarget's
        // origin in durationUpItem seconds.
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

        var sequence = DOTween.Sequence();

        // The lighter flies to the card's world position over durationUseItem and starts
        // DestroyCard without awaiting it. It pauses 1 s, then returns to its parent's origin over
        // another durationUseItem and fires ItemCall. With durationUseItem at 0.5, the round trip
        // takes 2 s.
        sequence
            .Append(item.transform.DOMove(card.transform.position, item.Item.durationUseItem))
            .AppendCallback(() =>
            {
                card.DestroyCard().Forget();
            })
            .AppendInterval(1)
            .Append(item.transform.DOLocalMove(Vector3.zero, item.Item.durationUseItem))
            .AppendCallback(
            () =>
            {
                animations.ShotAnimator.SetTrigger(_itemCall);
            });
    }

    public void UseItemEnemy(EnemyShootAnimator animations, ItemVisual item)
    {
        animations.ShotAnimator.SetTrigger(_usePocketFire);

        // A 1 s delay, then the lighter attaches to fireTarget and takes 0.5 s to reach its
        // origin.
        DOTween.Sequence()
            .AppendInterval(1f)
            .AppendCallback(() =>
            {
                item.transform.parent = animations.fireTarget;
            })

            .Append(item.transform.DOLocalMove(Vector3.zero, 0.5f))
            .Join(item.transform.DOLocalRotateQuaternion(Quaternion.identity, 0.5f));
    }

    public void SelectCardEnemy(EnemyShootAnimator animations, CardView card, ItemVisual item)
    {
        var sequence = DOTween.Sequence();

        var scale = card.transform.localScale;

        var baseParent = card.transform.parent;
        card.transform.SetParent(null);


        // The card is shrunk, moved to Player2CardTarget's origin and grown back. After a 1/6 s
        // pause it is destroyed, at about 1.17 s, and it is never returned to baseParent.
        sequence
            // Уменьшаем
            .Append(card.transform.DOScale(0, 0.5f))
            .AppendCallback(() =>
            {
                card.transform.SetParent(G.GetServise<Transform>("Player2CardTarget"));

                card.transform.localPosition = Vector3.zero;
                card.transform.localRotation = Quaternion.identity;

            })
            // Увеличиваем обратно
            .Append(card.transform.DOScale(scale, 0.5f))
            .AppendInterval(0.16666667f)
            .AppendCallback(()=>
            {
                card.DestroyCard().Forget();
            });
    }
}
