/*
 * Abstract item naming a card ability and building the strategy used to apply it.
 */
using CardGame.Cards;
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Scriptable Objects/Item")]
public abstract class GetAbillityItem : Item
{
    public abstract CardAbillity CardAbillity { get; }

    public abstract IItemUseStrategy GetItemUseStrategy();
}
