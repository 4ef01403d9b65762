/*
 * Substrat animations. UseItem* raises the item into the hand. SelectCard* carries the chosen card
 * to a shared spot, adds the Substrated ability and returns the card. The player path fires
 * ItemCall twice and pauses longer than the enemy path.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using UnityEngine;
using DG.Tweening;

public class UseSubstrat : IItemUseStrategy
{
    private static readonly int _useSubstrat = Animator.StringToHash("GetSubstrat");
    private static readonly int _itemCall = Animator.StringToHash("ItemCall");

    public void UseItemPlayer(PlayShootAnimations animations, ItemVisual item)
    {
        animations.ShotAnimator.SetTrigger(_useSubstrat);

        // Assigning parent keeps the world pose, so the joined tweens carry the item to
        // ItemTarget's origin and rotation in durationUpItem seconds. ItemCall fires only after
        // both tweens finish.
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

        var scale = card.transform.localScale;

        // Stored so the last callback can put the card back. The captured local scale is reapplied
        // under whichever parent the card has during each grow.
        var baseParent = card.transform.parent;

        // SetParent keeps the world position, so detaching does not move the card before the
        // shrink starts.
        card.transform.SetParent(null);


        // Timeline: a 0.5 s shrink, then a snap to Player1CardTarget's origin while at scale 0.
        // The grow ends at 1.0 s with ItemCall, and Substrated is added at 2.0 s. The card shrinks
        // from 3.0 s, is reparented at 3.5 s and is at full size at 4.0 s.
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
                card.Card.AddAbillity(CardAbillity.Substrated);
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
        animations.ShotAnimator.SetTrigger(_useSubstrat);

        // Waits 1 s, attaches to substratTarget, then moves and rotates to its origin in 0.5 s.
        DOTween.Sequence()
            .AppendInterval(1f)
            .AppendCallback(() =>
            {
                item.transform.parent = animations.substratTarget;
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


        // No animator triggers here, and only a 1/6 s pause. The grow ends at 1.0 s and Substrated
        // is added at about 1.17 s. The card is back under baseParent at full size by about 3.17
        // s.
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
                card.Card.AddAbillity(CardAbillity.Substrated);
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
