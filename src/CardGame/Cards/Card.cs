/*
 * Defines the base card and a decorator that raises its rank by one. Card holds effect, rank, suit
 * and a set of ability flags, and pushes the new flags through EditCardAbillity on each change.
 * The decorator forwards ability calls and the subject to the card it wraps, so every layer shares
 * one ability state.
 */
using System;
using UniRx;
using UnityEngine;

namespace CardGame.Cards
{
    public class Card : ICard
    {
        private CardEffectSO _cardEffect;
        private int _value;
        private SuitType _suit;

        /// <summary>
        /// Writing this field directly skips the notification that AddAbillity and DestroyAbillity
        /// send.
        /// </summary>
        public CardAbillity _cardAbillity = CardAbillity.None;

        public Subject<CardAbillity> EditCardAbillity { get; private set; } = new Subject<CardAbillity>();

        public CardEffectSO CardEffect => _cardEffect;
        public CardAbillity CardAbillity => _cardAbillity;
        public int ValueWithoutConcreteDecorator => _value;
        public int TrueValue => Value;
        public int Value => _value;
        public SuitType Suit => _suit;

        public Card(CardEffectSO cardEffect, int value, SuitType suit)
        {
            _cardEffect = cardEffect;
            _value = value;
            _suit = suit;
        }

        public bool IsHasAbillity(in CardAbillity cardAbillity)
        {
            // True only when every bit of the argument is set, and always true for None.
            return _cardAbillity.HasFlag(cardAbillity);
        }

        public void DestroyAbillity(in CardAbillity abillity)
        {
            // Clears the given bits; e.g. Knifed|Substrated minus Knifed leaves Substrated.
            _cardAbillity = _cardAbillity & ~abillity;
            EditCardAbillity.OnNext(_cardAbillity);
        }

        public void AddAbillity(in CardAbillity abillity)
        {
            _cardAbillity = _cardAbillity | abillity;
            EditCardAbillity.OnNext(_cardAbillity);
        }

        /// <summary>
        /// The clone keeps effect, rank and suit but starts with no abilities and its own subject.
        /// </summary>
        public ICard Clone()
        {
            return new Card(_cardEffect, Value, Suit);
        }
    }

    public class CardAddValueDecorator : ICard
    {
        private ICard _card;

        public CardEffectSO CardEffect => _card.CardEffect;
        public CardAbillity CardAbillity => _card.CardAbillity;
        public Subject<CardAbillity> EditCardAbillity => _card.EditCardAbillity;

        /// <summary>
        /// Adds one and clamps to 1..14, so a 10 shows 11 and a 14 stays 14.
        /// </summary>
        public int Value => Math.Clamp(_card.Value + 1, 1, 14);
        public int ValueWithoutConcreteDecorator => Value;
        /// <summary>
        /// The undecorated rank, so Value minus TrueValue gives the bonus.
        /// </summary>
        public int TrueValue => _card.TrueValue;
        public SuitType Suit => _card.Suit;

        public CardAddValueDecorator(ICard card)
        {
            _card = card;
        }

        public bool IsHasAbillity(in CardAbillity cardAbillity) => _card.IsHasAbillity(in cardAbillity);

        public void DestroyAbillity(in CardAbillity abillity) => _card.DestroyAbillity(in abillity);

        public void AddAbillity(in CardAbillity abillity) => _card.AddAbillity(in abillity);

        public ICard Clone()
        {
            return new CardAddValueDecorator(_card.Clone());
        }
    }
}
