/*
 * Item asset granting the Knifed card ability, returning a new UseKnife strategy on each request.
 */
using CardGame.Cards;
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Items/KnifedAbillity")]
public class GetKnifedAbillity : GetAbillityItem
{
    public override CardAbillity CardAbillity => CardAbillity.Knifed;

    public override IItemUseStrategy GetItemUseStrategy() => new UseKnife();
}
