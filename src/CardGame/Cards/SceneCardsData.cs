/*
 * Builds one 36-card master deck of ranks 6 to 14 on construction and hands out cloned copies.
 */
using CardGame.Cards;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace CardGame.Cards
{
    public class SceneCardsData 
    {
        private ICardCreator _cardCreator;

        public List<ICard> Cards => _cards;

        private List<ICard> _cards = new List<ICard>();

        public SceneCardsData(ICardCreator cardCreator)
        {
            _cardCreator = cardCreator;
            _cards = _cardCreator.CreateCards(new int[] { 6, 7, 8, 9, 10, 11, 12, 13, 14 });
        }


        /// <summary>
        /// Cloning keeps the master deck untouched by changes to returned cards; clones lose their
        /// abilities.
        /// </summary>
        public List<ICard> GetCards()
        {
            List<ICard> cards = new List<ICard>(_cards.Count);
            foreach (var i in _cards)
            {
                cards.Add(i.Clone());
            }
            return cards;
        }
    }
}
