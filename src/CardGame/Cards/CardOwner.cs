/*
 * Abstract holder of cards that reports a chosen card by index through OnSelectCard.
 */
using System;
using System.Collections.Generic;

namespace CardGame.Cards
{
    public abstract class CardOwner
    {
        public event Action<int> OnSelectCard;

        public abstract IReadOnlyList<ICard> Cards { get; }

        public void SelectCard(int index)
        {
            OnSelectCard?.Invoke(index);
        }
    }
}
