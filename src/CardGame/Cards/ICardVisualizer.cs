/*
 * Declares building a CardView for an owner's card index under a parent transform, at a given
 * position and rotation.
 */
using CardGame.Cards.World;
using CardGame.Core;
using UnityEngine;

namespace CardGame.Cards
{
    public interface ICardVisualizer
    {
        public CardView CreateCard(Player cardOwner, int cardIndex,Transform parent, Vector3 pos, Quaternion rotation);
    }
}
