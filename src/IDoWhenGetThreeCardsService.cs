/*
 * Contract for an awaitable item-granting step for a given player.
 */
using Cysharp.Threading.Tasks;
using CardGame.Core;
using CardGame.Cards.World;
using CardGame.Cards;

public interface IDoWhenGetThreeCardsService
{
    UniTask DoGetItems(Player pl);
}
