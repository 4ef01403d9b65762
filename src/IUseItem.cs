/*
 * Contract for pocket-fire use and its card choice, with events signalling when the use and the
 * call end.
 */
using CardGame.Core;
using CardGame.Cards.World;
using Cysharp.Threading.Tasks;
using System;


public interface IUseItem
{
    event Action OnEndUseItem;
    event Action OnEndCall;

    void UsePocketFire(ItemVisual item);

    void SelectCardPocketFire(CardView card, ItemVisual item);

}
