/*
 * Holds one player's hand, items and item pipeline. Cards live in six slots, each pairing a card
 * with its table view. Items move from six inventory slots into two order slots through
 * AddItemInOrder, and UpdateTurns moves ready orders into two table slots, raising OnEditItems and
 * OnEditOrderedItems as those arrays change. Card and item choices are reported through events;
 * the table transforms and shoot animator are exposed as properties.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace CardGame.Core
{
    public class Player : CardOwner
    {
        protected AbstractShootAnimator _shootAnimator;

        public event System.Action OnEditItems;
        public event System.Action OnEditOrderedItems;

        /// <summary>
        /// Inventory of six slots; null marks an empty slot.
        /// </summary>
        private readonly Item[] _items = new Item[6];
        /// <summary>
        /// Items on order, each counting the turns it has waited.
        /// </summary>
        private readonly ItemsCounter[] _orderedItems = new ItemsCounter[2];
        /// <summary>
        /// Items on the table; LoadVisualToTable and DestroyItem index into this.
        /// </summary>
        private readonly ItemsUser[] _tabledItem = new ItemsUser[2];

        /// <summary>
        /// Six card slots; the slot index is the id CardData and SelectCard use.
        /// </summary>
        private PlayerCardsData[] cardsData;

        private readonly Transform _cardParent;
        private readonly Transform _cardSpawn;

        public System.Action OnSkipTurn;

        public Player(string name, AbstractShootAnimator shootAnimator, Transform playerCardParent, Transform playerCardSpawn)
        {
            Name = name;
            cardsData = new PlayerCardsData[6];
            _cardParent = playerCardParent;
            _cardSpawn = playerCardSpawn;
            _shootAnimator = shootAnimator;
        }

        public AbstractShootAnimator Animator => _shootAnimator;

        public string Name { get; private set; }

        public ItemsUser[] TabledItem => _tabledItem;

        public ItemsCounter[] OrderedItems => _orderedItems;

        public int ItemCount => _items.Length;

        public int NotNullItemCount
        {
            get
            {
                int count = 0;
                foreach (var item in _items)
                {
                    if (item != null) count++;
                }
                return count;
            }
        }

        public IReadOnlyList<Item> Items => _items;

        public event Action<int> OnSelectItem;

        /// <summary>
        /// Builds a new array on each read, with null cards for empty slots, so indexes match slot
        /// positions.
        /// </summary>
        public override IReadOnlyList<ICard> Cards => Array.ConvertAll(cardsData, (x) => x.card);

        public IReadOnlyList<(ICard, CardView)> CardsAndVisuals => Array.ConvertAll(cardsData, (x) => (x.card, x.cardWorld));

        public int CardCount
        {
            get
            {
                int count = 0;
                foreach (var i in cardsData)
                {
                    if (i.card != null) count++;
                }
                return count;
            }
        }

        public Transform CardParent => _cardParent;
        public Transform CardSpawn => _cardSpawn;

        /// <summary>
        /// Call once per turn; e.g. with turnsToGetItem 2 an order arrives on the second call. An
        /// arrived item takes the first free table slot, and its order slot is cleared even when
        /// both table slots are full, in which case the item is not placed.
        /// </summary>
        public void UpdateTurns()
        {
            for (int i = 0; i < _orderedItems.Length; i++)
            {
                if (_orderedItems[i] != null)
                {
                    _orderedItems[i].currentTurns++;
                    if (_orderedItems[i].currentTurns >= _orderedItems[i].item.turnsToGetItem)
                    {
                        for (int j = 0; j < _tabledItem.Length; j++)
                        {
                            if (_tabledItem[j] == null)
                            {
                                _tabledItem[j] = new ItemsUser(_orderedItems[i].item); break;
                            }
                        }
                        _orderedItems[i] = null;
                        OnEditOrderedItems?.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Expects a tabled item at index; the view is stored on it and told its slot.
        /// </summary>
        public void LoadVisualToTable(int index, ItemVisual visual)
        {
            Debug.Log(index);
            _tabledItem[index].visual = visual;
            visual.LoadItem(index, this);
        }

        /// <summary>
        /// Moves inventory item itemID into the first free order slot; with both order slots taken
        /// nothing changes.
        /// </summary>
        public void AddItemInOrder(int itemID)
        {
            for (int i = 0; i < _orderedItems.Length; i++)
            {
                if (_orderedItems[i] == null)
                {
                    _orderedItems[i] = new ItemsCounter(_items[itemID]);
                    _items[itemID] = null;
                    OnEditItems?.Invoke();
                    OnEditOrderedItems?.Invoke();
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the slot index filled, or -1 when all six slots hold cards.
        /// </summary>
        public int LoadCard(ICard card)
        {
            for (int i = 0; i < cardsData.Length; i++)
            {
                if (cardsData[i].card == null)
                {
                    cardsData[i].card = card;
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns false, without raising OnEditItems, when all six slots are full.
        /// </summary>
        public bool TryLoadItem(Item item)
        {
            for (int i = 0; i < _items.Length; i++)
            {
                if (_items[i] == null)
                {
                    _items[i] = item;
                    OnEditItems?.Invoke();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes and returns the tabled item; no change event is raised.
        /// </summary>
        public ItemsUser DestroyItem(int index)
        {
            var item = _tabledItem[index];
            _tabledItem[index] = null;
            return item;
        }

        public void SelectItem(int itemId)
        {
            OnSelectItem?.Invoke(itemId);
        }

        /// <summary>
        /// Starts each view's destroy without awaiting it; view references stay in their slots.
        /// </summary>
        public void DestroyCards()
        {
            for (int i = 0; i < cardsData.Length; i++)
            {
                cardsData[i].card = null;
                if (cardsData[i].cardWorld != null)
                    cardsData[i].cardWorld.DestroyCard(default).Forget();
            }
        }

        public void LoadCardVisual(CardView card, int index)
        {
            cardsData[index].cardWorld = card;
        }

        /// <summary>
        /// Reads the slot before clearing its card and view, so LoadCard can reuse it.
        /// </summary>
        public PlayerCardsData UnloadCard(int cardIndex)
        {
            PlayerCardsData card = cardsData[cardIndex];
            cardsData[cardIndex].card = null;
            cardsData[cardIndex].cardWorld = null;
            return card;
        }
    }
}
