/*
 * Declares the card contract: three integer value readings, a suit, an effect asset, adding,
 * checking and removing abilities, and cloning. Ability edits flow through a UniRx subject that
 * can both publish and receive notifications.
 */
using UniRx;
using UnityEngine;

namespace CardGame.Cards
{
    public interface ICard
    {
        public CardEffectSO CardEffect { get; }
        public CardAbillity CardAbillity { get; }
        public Subject<CardAbillity> EditCardAbillity { get; }
        public int Value { get; }
        public int ValueWithoutConcreteDecorator { get; }
        public int TrueValue { get; }
        public SuitType Suit { get; }
        public bool IsHasAbillity(in CardAbillity cardAbillity);
        public void DestroyAbillity(in CardAbillity abillity);
        public void AddAbillity(in CardAbillity abillity);
        public ICard Clone();
    }
}
