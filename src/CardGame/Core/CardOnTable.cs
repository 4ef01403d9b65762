/*
 * Keeps the cards on the table as a list of slots, each holding an attacking card, its view, a
 * used flag and an optional covering card with its view. A slot's position in the list is its id:
 * LoadCard returns it, and UseCard, BlockCard, DestroyCard and ResetCard take it. The array
 * properties each build a fresh array the same length as the list, with null where a slot is
 * filtered out, so positions still match ids.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using System;
using System.Collections.Generic;
using UnityEngine;
using static CardGame.Core.CardOnTable;

namespace CardGame.Core
{
    public class CardOnTable : CardOwner
    {
        /// <summary>
        /// One table slot. It is a struct, so it comes out of the list as a copy, and every change
        /// below reads it, edits it and writes it back.
        /// </summary>
        public struct CardTableData
        {
            public ICard card;
            public CardView cardVisual;
            public bool isCardUsed;
            public ICard blockCard;
            public CardView blockCardVisual;
        }
        private List<CardTableData> data = new List<CardTableData>();

        public IReadOnlyList<CardTableData> cardTableDatas => data;
        public override IReadOnlyList<ICard> Cards => Array.ConvertAll(data.ToArray(), x => x.card);
        public IReadOnlyList<CardTableData> AllCardsInfo => data;
        /// <summary>
        /// For slots [A covered by B, C] this gives [null, C], and BlockCards gives [A, null]: the
        /// covered card, not its cover.
        /// </summary>
        public IReadOnlyList<ICard> NonBlockCards => Array.ConvertAll(data.ToArray(), x => x.blockCard == null? x.card:null);
        public IReadOnlyList<ICard> BlockCards => Array.ConvertAll(data.ToArray(), x => x.blockCard != null? x.card: null);
        public IReadOnlyList<ICard> NonBlockAndNonUsedCards => Array.ConvertAll(data.ToArray(), x => x.blockCard == null && !x.isCardUsed ? x.card : null);
        public IReadOnlyList<CardView> CardVisuals => Array.ConvertAll(data.ToArray(), x => x.cardVisual);
        public IReadOnlyList<(CardView, CardView)> AllCardVisuals => Array.ConvertAll(data.ToArray(), x => (x.cardVisual, x.blockCardVisual));
        /// <summary>
        /// This list has no placeholders: each slot adds its card, then its cover if there is one,
        /// so positions here don't line up with slot ids.
        /// </summary>
        public IReadOnlyList<ICard> AllCards
        {
            get
            {
                List<ICard> cards = new List<ICard>();
                foreach (var card in data)
                {
                    cards.Add(card.card);
                    if (card.blockCard != null )
                    {
                        cards.Add(card.blockCard);
                    }
                }

                return cards;
            }
        }
        public int CardCount
        {
            get
            {
                int count = 0;
                foreach (var card in data)
                {
                    if (card.card != null)
                        count++;
                }

                return count;
            }
        }
        public int NonBlockCardCount
        {
            get
            {
                int count = 0;
                foreach (var card in data)
                {
                    if (card.card != null && card.blockCard == null)
                        count++;
                }

                return count;
            }
        }

        public void UseCard(int id)
        {
            CardTableData cardTableData = data[id];
            cardTableData.isCardUsed = true;
            data[id] = cardTableData;
        }

        /// <summary>
        /// The returned id stays valid until DestroyCard removes a slot before it.
        /// </summary>
        public int LoadCard(ICard card, CardView view)
        {
            data.Add(new CardTableData
            {
                card = card,
                cardVisual = view,
            });

            return data.Count - 1;
        }

        /// <summary>
        /// Any existing cover is overwritten, and the view is told which owner and slot it now
        /// belongs to.
        /// </summary>
        public void BlockCard(int blockedCard, ICard blockCard, CardView view)
        {
            CardTableData cardData = data[blockedCard];
            cardData.blockCard = blockCard;
            cardData.blockCardVisual = view;
            view.ResetOwner(this, blockedCard);
            data[blockedCard] = cardData;
        }

        /// <summary>
        /// Works in two stages. On a covered slot it removes only the cover, marks the lower card's
        /// view selected and returns the cover's view. Otherwise it removes the whole slot, which
        /// shifts every later id down by one, and returns the card's view.
        /// </summary>
        public CardView DestroyCard(int id)
        {
            CardTableData cardData = data[id];

            if (cardData.blockCardVisual != null)
            {
                CardView card = cardData.blockCardVisual;
                cardData.blockCardVisual = null;
                cardData.blockCard = null;
                cardData.cardVisual.DoSelected();
                data[id] = cardData;
                return card;
            }

            data.RemoveAt(id);
            return cardData.cardVisual;
        }

        public void ResetCard(int id, ICard newCard)
        {
            CardTableData cardData = data[id];
            cardData.card = newCard;
            data [id] = cardData;

            data[id].cardVisual.ResetCard(newCard);
            data[id].cardVisual.UpdateCard();
        }

        /// <summary>
        /// Only swaps in an empty list. Views are left alone, and lists taken earlier from
        /// cardTableDatas or AllCardsInfo still point at the old one.
        /// </summary>
        public void ClearTable()
        {
            Debug.Log("CLEAR TABLE");
            data = new List<CardTableData>();
        }
    }
}
