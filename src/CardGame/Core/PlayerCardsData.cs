/*
 * Pairs a card's data with its CardView object in the world.
 */
using CardGame.Cards;
using CardGame.Cards.World;

namespace CardGame.Core
{
    public struct PlayerCardsData
    {
        public ICard card;
        public CardView cardWorld;
    }
}
