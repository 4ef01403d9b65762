/*
 * Highlights a card under the pointer by moving its child object to another layer. When the card
 * sits in a CardHolder, it also tells the holder which sibling is selected and plays an enter or
 * exit sound in circle mode. Both handlers do nothing unless the card data allows selection.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using CardGame.Core;
using CamInteractions;
using DG.Tweening;
using UnityEngine;

namespace CardGame.Visual
{
    public class CardPointerSelector : MonoBehaviour, IInteractorEnter, IInteractorExit
    {
        [SerializeField] private AudioSource sourceEnter;
        [SerializeField] private AudioSource sourceExit;
        [SerializeField] private LayerMask unselectedMask;
        [SerializeField] private LayerMask selectMask;
        [SerializeField] private GameObject child;
        [SerializeField] private CardData cardData;

        /// <summary>
        /// Cached holder of the current parent. It is looked up again when the parent changes or
        /// when no holder was found last time.
        /// </summary>
        private CardHolder cardHolder;
        private Transform parent; 
        public void OnPointerEnter()
        {
            if (cardData.IsCanSelected)
            {
                // The mask must hold a single layer, because log2 of its value gives that layer's
                // number: a mask of 256 gives layer 8.
                child.layer = (int)Mathf.Log(selectMask.value, 2);

                if (transform.parent != null)
                {
                    if (cardHolder == null || transform.parent != parent)
                    {
                        parent = transform.parent;
                        cardHolder = parent.GetComponent<CardHolder>();
                    }

                    if (cardHolder != null)
                    {
                        // The sibling index is the position that CardHolder's circle layout
                        // compares with selectedCard.
                        cardHolder.selectedCard = transform.GetSiblingIndex();
                        if(!sourceEnter.isPlaying && cardHolder.type == HolderType.Circle)
                        {
                            sourceEnter.Play();
                        }        
                    }
                }
            }
        }

        public void OnPointerExit()
        {
            if (cardData.IsCanSelected)
            {
                child.layer = (int)Mathf.Log(unselectedMask.value, 2);

                if (transform.parent != null)
                {
                    if (cardHolder == null || transform.parent != parent)
                    {
                        parent = transform.parent;
                        cardHolder = transform.parent.GetComponent<CardHolder>();
                    }

                    if (cardHolder != null)
                    {
                        // -1 matches no card, so the holder puts every card back at the normal
                        // radius.
                        cardHolder.selectedCard = -1;
                        if (!sourceExit.isPlaying && cardHolder.type == HolderType.Circle)
                        {
                            sourceExit.Play();
                        }
                    }
                }
            }
        }
    }
}
