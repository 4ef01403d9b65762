/*
 * Wraps a card so its reported rank is one higher, clamped to 14, while forwarding ability state,
 * suit and effect to the wrapped card.
 */
using System;
using UniRx;
using UnityEngine;

namespace CardGame.Cards
{
    public class CardKindomDecorator : ICard
    {
        private ICard _card;

        public CardEffectSO CardEffect => _card.CardEffect;
        public CardAbillity CardAbillity => _card.CardAbillity;
        public Subject<CardAbillity> EditCardAbillity => _card.EditCardAbillity;

        public int Value => Math.Clamp(_card.Value + 1, 1, 14);
        public int TrueValue => _card.TrueValue;
        /// <summary>
        /// Returns the inner card's value, so this layer's +1 is excluded; e.g. a wrapped 9 reports
        /// Value 10 but 9 here.
        /// </summary>
        public int ValueWithoutConcreteDecorator => _card.ValueWithoutConcreteDecorator;
        public SuitType Suit => _card.Suit;

        public CardKindomDecorator(ICard card)
        {
            _card = card;
        }

        public bool IsHasAbillity(in CardAbillity cardAbillity) => _card.IsHasAbillity(in cardAbillity);

        public void DestroyAbillity(in CardAbillity abillity) => _card.DestroyAbillity(in abillity);

        public void AddAbillity(in CardAbillity abillity) => _card.AddAbillity(in abillity);

        /// <summary>
        /// Clones the inner chain and rewraps it, so the copy keeps the bonus.
        /// </summary>
        public ICard Clone()
        {
            return new CardKindomDecorator(_card.Clone());
        }
    }
}
