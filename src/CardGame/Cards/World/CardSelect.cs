/*
 * Makes a clicked card play a sound and, when its CardData allows selection, report its slot id to
 * its current owner.
 */
using CamInteractions;
using CardGame.Cards.World;
using UnityEngine;

namespace CardGame.Cards.World
{
    public class CardSelect : MonoBehaviour, IMouseDownInteraction
    {
        [SerializeField] private CardData cardData;
        [SerializeField] private AudioSource source;

        public void MouseDown()
        {
            // The sound plays even when selection is blocked.
            source.Play();
            SelectCard();
        }

        public void SelectCard()
        {
            if (cardData.IsCanSelected)
            {
                cardData.CardOwner.SelectCard(cardData.CardId);
            }
        }
    }
}
