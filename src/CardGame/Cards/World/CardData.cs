/*
 * Holds a card view's selectability, its first and current owner, its slot id and the card it
 * shows. SetOwnerAndCard sets them once; the reset methods later change owner and card separately.
 */
using UnityEngine;

namespace CardGame.Cards.World
{
    public class CardData : MonoBehaviour
    {
        private bool _canSelect = true;

        private CardOwner _firstOwner;
        private CardOwner _cardOwner;
        private int _cardId;

        public CardOwner FirstOwner => _firstOwner;
        public ICard Card { get; private set; }

        public bool IsCanSelected => _canSelect;
        public CardOwner CardOwner => _cardOwner;
        public int CardId => _cardId;

        public void DoUnselected() => _canSelect = false;
        public void DoSelected() => _canSelect = true;


        public void SetOwnerAndCard(CardOwner owner, int cardId)
        {
            // Runs only while no owner is set; later calls do nothing, so FirstOwner never
            // changes.
            if (_cardOwner == null)
            {
                _cardOwner = owner;
                _firstOwner = owner;
                _cardId = cardId;
                Card = owner.Cards[cardId];
            }
        }
        public void ResetOwnerAndCard(CardOwner owner, int cardId)
        {
            // Moves the view to a new owner and slot without touching Card.
            _cardOwner = owner;
            _cardId = cardId;
        }

        public void ResetCard(ICard card) 
        { 
            Card = card;
        }
    }
}
