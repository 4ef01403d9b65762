/*
 * Knife animations for both sides. UseItem* raises the knife into the hand. SelectCard* carries
 * the chosen card to a shared spot, adds the Knifed ability and returns the card. The player and
 * enemy paths differ in timing and in which animator triggers they fire.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class UseKnife : IItemUseStrategy
{
    /// <summary>
    /// Animator parameter hashes, computed once and shared by all instances.
    /// </summary>
    private static readonly int _useKnife = Animator.StringToHash("GetKnife");
    private static readonly int _itemCall = Animator.StringToHash("ItemCall");

    public void UseItemPlayer(PlayShootAnimations animations, ItemVisual item)
    {
        animations.ShotAnimator.SetTrigger(_useKnife);

        // Assigning parent keeps the world pose, so the item moves from where it lay to
        // ItemTarget's origin. Position and rotation change together over durationUpItem, and only
        // then does ItemCall fire.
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

        // Captured before reparenting. The same local scale is restored under whichever parent the
        // card has when each grow tween runs.
        var scale = card.transform.localScale;

        var baseParent = card.transform.parent;

        card.transform.SetParent(null);


        // Timeline: the card shrinks to 0 by 0.5 s and snaps to Player1CardTarget's origin while
        // invisible. It grows back by 1.0 s and fires ItemCall, gets Knifed at 2.0 s and shrinks
        // again from 3.0 s. It returns to baseParent at 3.5 s and is at full size at 4.0 s.
        sequence
            // Уменьшаем
            .Append(card.transform.DOScale(0, 0.5f))
            .AppendCallback(() =>
            {
                card.transform.SetParent(G.GetServise<Transform>("Player1CardTarget"));

                card.transform.localPosition = Vector3.zero;
                card.transform.localRotation = Quaternion.identity;

            })
            // Увеличиваем обратно
            .Append(card.transform.DOScale(scale, 0.5f))

            .AppendCallback(
            () =>
            {
                animations.ShotAnimator.SetTrigger(_itemCall);
            })

            .AppendInterval(1f)
            .AppendCallback(()=>
            {
                card.Card.AddAbillity(CardAbillity.Knifed);
            })
            // Уменьшаем Ожидание появления финального эффекта
            .AppendInterval(1)
            .Append(card.transform.DOScale(0, 0.5f))
            .AppendCallback(
            () =>
            {
                card.transform.SetParent(baseParent);
            })

            .Append(card.transform.DOScale(scale, 0.5f));


    }

    public void UseItemEnemy(EnemyShootAnimator animations, ItemVisual item)
    {
        animations.ShotAnimator.SetTrigger(_useKnife);

        // The enemy waits 1 s before the knife is attached to knifeTarget, then takes 0.5 s to
        // settle at its origin.
        DOTween.Sequence()
            .AppendInterval(1f)
            .AppendCallback(() =>
            {
                item.transform.parent = animations.knifeTarget;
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


        // Same shape as the player path, but with no animator triggers and a 1/6 s pause. Knifed
        // lands at about 1.17 s and the card is back at full size at about 3.17 s.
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
            .AppendCallback(() =>
            {
                card.Card.AddAbillity(CardAbillity.Knifed);
            })
            // Уменьшаем Ожидание появления финального эффекта
            .AppendInterval(1)
            .Append(card.transform.DOScale(0, 0.5f))
            .AppendCallback(
            () =>
            {
                card.transform.SetParent(baseParent);
            })

            .Append(card.transform.DOScale(scale, 0.5f));
    }
}
