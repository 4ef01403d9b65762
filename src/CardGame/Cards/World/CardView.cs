/*
 * Renders one card on the table: rank text, suit sprite, effect icon, bonus label and ability
 * markers. SetCard binds the view to an owner's slot through CardData and draws it.
 * SubscribeOnCard and DescribeOnCard pair up to follow the card's ability subject, and ResetCard
 * swaps the card between them. The suit sprite loads through Addressables in a coroutine and is
 * released on disable or before another suit loads, so one handle is held at a time.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Triggers;
using System.Collections;
using TMPro;
using UniRx;
using UniRx.Triggers;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

namespace CardGame.Cards.World
{
    public class CardView : BaseCardView
    {
        [SerializeField] private TMP_Text[] cardValues;
        [SerializeField] private TMP_Text cardAddValue;
        [SerializeField] private Image[] suitImg;
        [SerializeField] private Image effectImg;
        [SerializeField] private CardData cardData;
        [SerializeField] private Image knifedEffect;
        [SerializeField] private Image substratedEffect;

        /// <summary>
        /// Non-null exactly while subscribed; guards against double subscribe and unsubscribe.
        /// </summary>
        private CompositeDisposable _disposable;

        /// <summary>
        /// Suit whose sprite is loaded or loading; None makes the next SetSuit load.
        /// </summary>
        private SuitType _suitType = SuitType.None;

        /// <summary>
        /// True while _spriteOperation holds a handle that still needs releasing.
        /// </summary>
        private bool _isSpriteLoaded;

        private AsyncOperationHandle<Sprite> _spriteOperation;

        public CardData CardData => cardData;

        public ICard Card => cardData.Card;

        public void DoUnselected() => cardData.DoUnselected();
        public void DoSelected() => cardData.DoSelected();

        public void SubscribeOnCard()
        {
            if (_disposable != null)
            {
                Debug.LogError($"Trying subscribe more than one in card : {Card.Suit}, {Card.Value}");
                return;
            }
            _disposable = new CompositeDisposable();
            // StartWith pushes the current flags first, so markers are right before any change
            // arrives.
            this.Card.EditCardAbillity.StartWith(Card.CardAbillity).Subscribe(UpdateAbillities).AddTo(_disposable);
        }

        public void DescribeOnCard()
        {
            if (_disposable == null)
            {
                Debug.LogError($"Trying Describe in non subscribe Object : {Card.Suit}, {Card.Value}");
                return;
            }
            _disposable.Dispose();
            _disposable = null;
        }

        public void SetCard(CardOwner player, int id)
        {
            cardData.SetOwnerAndCard(player, id);
            UpdateCard();
        }


        public void UpdateCard()
        {
            effectImg.sprite = Card.CardEffect.sprite;
            effectImg.color = Card.CardEffect.sprite != null ? Color.white : new Color(0,0,0,0);
            string value = "";

            Color color = Color.black;
            if (Card.Suit == SuitType.Hearts || Card.Suit == SuitType.Diamonds)
            {
                color = Color.red;
            }

            // Ranks 11 to 14 become J, Q, K, A; e.g. 12 prints Q and 10 prints 10.
            switch (Card.Value)
            {
                case 14: value = "A"; break;
                case 11: value = "J"; break;
                case 12: value = "Q"; break;
                case 13: value = "K"; break;
                default:
                    value = Card.Value.ToString();
                    break;
            }

            foreach (var i in cardValues)
            {
                i.color = color;
                i.text = value;
            }

            // Bonus from decorators; e.g. a 10 in one decorator gives 11 - 10 = 1, shown as +1,
            // while 0 hides the label.
            var add = Card.Value - Card.TrueValue;
            cardAddValue.gameObject.SetActive(add != 0);
            cardAddValue.text = $"+{add}";
            // StartCoroutine needs the GameObject active.
            StartCoroutine(SetSuit(Card.Suit));
        }

        /// <summary>
        /// Drops the subscription and sprite, and forgets the suit so re-enabling reloads it; logs
        /// an error if nothing was subscribed.
        /// </summary>
        private void OnDisable()
        {
            this.DescribeOnCard();
            Release();
            _suitType = SuitType.None;
        }

        private void Release()
        {
            if (_isSpriteLoaded)
            {
                foreach (var i in suitImg)
                {
                    i.sprite = null;
                }
                Addressables.Release(_spriteOperation);
                _isSpriteLoaded = false;
            }
        }

        private IEnumerator SetSuit(SuitType type)
        {
            // The same suit skips reloading; OnDisable forgets the suit with the sprite it releases.
            if (_suitType == type)
                yield break;

            _suitType = type;
            // Releases the previous handle before it is overwritten.
            Release();
            string assetLink = "";
            switch (type)
            {
                case SuitType.Hearts:
                    assetLink = "Assets/Sprites/Suits.png[Suits_1]"; break;
                case SuitType.Spades:
                    assetLink = "Assets/Sprites/Suits.png[Suits_0]"; break;
                case SuitType.Diamonds:
                    assetLink = "Assets/Sprites/Suits.png[Suits_2]"; break;
                case SuitType.Clubs:
                    assetLink = "Assets/Sprites/Suits.png[Suits_3]"; break;
            }
            _spriteOperation = Addressables.LoadAssetAsync<Sprite>(assetLink);
            // Marked loaded before waiting, so disabling mid-load still releases the handle.
            _isSpriteLoaded = true;
            yield return _spriteOperation;

            // On failure the images keep null sprites; the handle is still released later.
            if (_spriteOperation.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
            {
                foreach (var i in suitImg)
                {
                    i.sprite = _spriteOperation.Result;
                }
            }
        }

        public void UpdateAbillities(CardAbillity abillity)
        {
            knifedEffect.gameObject.SetActive(abillity.HasFlag(CardAbillity.Knifed));
            substratedEffect.gameObject.SetActive(abillity.HasFlag(CardAbillity.Substrated));
        }

        /// <summary>
        /// Changes owner and slot id only; the shown card and subscription stay.
        /// </summary>
        public void ResetOwner(CardOwner player, int id)
        {
            cardData.ResetOwnerAndCard(player, id);
        }

        /// <summary>
        /// Unsubscribes from the old card first so only the new card drives the markers; rank and
        /// suit are not redrawn here.
        /// </summary>
        public void ResetCard(ICard card)
        {
            DescribeOnCard();
            cardData.ResetCard(card);
            SubscribeOnCard();
        }
    }
}
