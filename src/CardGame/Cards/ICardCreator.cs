/*
 * Declares a factory that turns an array of integer values into a list of cards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CardGame.Cards
{
    public interface ICardCreator
    {
        public List<ICard> CreateCards(int[] values);
    }
}
