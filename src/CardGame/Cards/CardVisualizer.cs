/*
 * Spawns a card view from a prefab at the given pose under a parent and binds it to a player's
 * slot by id, so the view reads its card from that player's list.
 */
using CardGame.Cards.World;
using CardGame.Core;
using UnityEngine;

namespace CardGame.Cards
{
    public class CardVisualizer : ICardVisualizer
    {
        private CardView cardPref;

        public CardVisualizer(CardView cardPerf)
        {
            cardPref = cardPerf;
        }

        public CardView CreateCard(Player cardOwner, int cardId, Transform parent, Vector3 pos, Quaternion rotation)
        {
            var card = MonoBehaviour.Instantiate(cardPref, pos, rotation, parent);
            card.SetCard(cardOwner, cardId);
            return card;
        }
    }
}
