using UnityEngine;

namespace CardGame.Cards
{
    public enum SuitType
    {
        /// <summary>
        /// None is -1 so the four real suits keep values 0 to 3.
        /// </summary>
        None = -1,
        Spades, //пики
        Hearts, //черви
        Clubs, //треф
        Diamonds //буби
    }
}
