using CardGame.Core;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace PC
{
    /// <summary>
    /// The computer's Items window: the player's carried items and orders. Clicking a carried item
    /// orders it.
    /// </summary>
    public class PCItemsWindow : MonoBehaviour
    {
        [SerializeField] private Button[] itemSlots;
        [SerializeField] private Image[] itemIcons;
        [SerializeField] private Image[] orderIcons;

        private Player _player;

        [Inject]
        private void Construct(Player player)
        {
            _player = player;
        }

        private void Start()
        {
            for (int i = 0; i < itemSlots.Length; i++)
            {
                int slot = i;
                itemSlots[i].onClick.AddListener(() => _player.AddItemInOrder(slot));
            }

            _player.OnEditItems += ShowItems;
            _player.OnEditOrderedItems += ShowOrders;
            ShowItems();
            ShowOrders();
        }

        private void OnDestroy()
        {
            _player.OnEditItems -= ShowItems;
            _player.OnEditOrderedItems -= ShowOrders;
        }

        /// <summary>
        /// An empty slot cannot be clicked, since ordering it would queue an empty order.
        /// </summary>
        private void ShowItems()
        {
            for (int i = 0; i < itemIcons.Length; i++)
            {
                itemIcons[i].sprite = _player.Items[i]?.sprite;
                itemSlots[i].interactable = _player.Items[i] != null;
            }
        }

        private void ShowOrders()
        {
            for (int i = 0; i < orderIcons.Length; i++)
                orderIcons[i].sprite = _player.OrderedItems[i]?.item.sprite;
        }
    }
}
