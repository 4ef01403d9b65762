/*
 * Builds a deck of four cards per rank, one per suit index, each given a random effect from the
 * injected array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using CardGame.Cards;

namespace CardGame.Cards
{
    public class CardCreator : ICardCreator
    {
        private CardEffectSO[] _effects;

        public CardCreator(CardEffectSO[] effects)
        {
            _effects = effects;
        }

        public List<ICard> CreateCards(int[] values)
        {
            List<ICard> cards = new List<ICard>();
            foreach (var i in values)
            {
                // Suits are cast from indexes 0 to 3, so nine ranks give 36 cards.
                for (int j = 0; j < 4; j++)
                {
                    // With an empty effects array the card gets a null effect.
                    var effect = _effects.Length > 0 ? _effects[UnityEngine.Random.Range(0, _effects.Length)] : null;
                    cards.Add(new Card(effect, i, (SuitType)j));
                }
            }

            return cards;
        }
    }
}
