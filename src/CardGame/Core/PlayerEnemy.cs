/*
 * Extends Player for the opponent with events reporting defence, attack and add-card decisions,
 * callback fields for card choices, a replaceable shoot animator, and automatic ordering of held
 * items.
 */
using System;
using System.Linq;
using UnityEngine;

namespace CardGame.Core
{
    public class PlayerEnemy : Player
    {
        public event Action<bool> OnDeffence;
        public event Action<bool> OnAttack;
        public event Action<bool> OnAddCard;

        public Action OnSelectCardForEffect;

        public Action OnSelectCardForDestroy;

        public Action OnSelectCardForSetTrump;

        public PlayerEnemy(string name, AbstractShootAnimator shootAnimator, Transform cardParent, Transform cardSpawn)
            : base(name, shootAnimator, cardParent, cardSpawn) { }

        public void LoadShootAnimator(AbstractShootAnimator shootAnimator) => _shootAnimator = shootAnimator;

        /// <summary>
        /// Moves as many items as both inventory and free order slots allow, each pass taking the
        /// first non-null item; e.g. 3 items and 2 free slots move the first two.
        /// </summary>
        public void LoadOrderItem()
        {
            var length = Math.Min(NotNullItemCount, OrderedItems.Count((x) => x == null));
            Debug.Log($"Items {NotNullItemCount} {OrderedItems.Count((x) => x == null)}");
            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < ItemCount; j++)
                {
                    Debug.Log($"Items {Items[j]}");
                    if (Items[j] != null)
                    {
                        Debug.Log("AddedItem");
                        AddItemInOrder(j);
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Each Call method only raises its event with the given flag.
        /// </summary>
        public void CallDeffence(bool isDeffence) => OnDeffence?.Invoke(isDeffence);

        public void CallAttack(bool isAttack) => OnAttack?.Invoke(isAttack);

        public void CallAddCard(bool isAddCard) => OnAddCard?.Invoke(isAddCard);
    }
}
