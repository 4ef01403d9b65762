/*
 * Item asset granting the Substrated card ability, returning a new UseSubstrat strategy on each
 * request.
 */
using CardGame.Cards;
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Items/SubstratedAbillity")]
public class GetSubstratedAbillity : GetAbillityItem
{
    public override CardAbillity CardAbillity => CardAbillity.Substrated;
    public override IItemUseStrategy GetItemUseStrategy() => new UseSubstrat();
}
