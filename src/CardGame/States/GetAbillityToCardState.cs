/*
 * Applies an ability-granting item: the item is used up, its own strategy drives the animations,
 * and the acting player then picks a hand card or a table card. Picks are ignored and selection
 * stays open when the card already has the item's ability, or when a table entry's second element
 * is set. A valid pick detaches both handlers, plays the select animation, and when it ends
 * returns to the state matching the walk state.
 */
using CardGame.Core;
using CardGame.Cards;
using CardGame.Cards.World;
using UnityEngine;
using Zenject;

namespace CardGame.States
{
    public class GetAbillityToCardState : BaseState
    {
        private GameData _data;
        private Player currentPlayer;
        private ItemsUser _itemVis;
        private IItemUseStrategy _itemUseStrategy;
        private GetAbillityItem _item;

        public GetAbillityToCardState(GameData data)
        {
            _data = data;
        }

        public override void Enter()
        {
            _data.CallOnStartState(this);
            Debug.Log("GetAbilState");
            currentPlayer = _data.walkState != WalkState.Deffence ? _data.CurrentPlayer : _data.DeffencePlayer;
            // Subscribed before UpItem below, so the animation's end call is not missed.
            currentPlayer.Animator.OnEndCall += OnStartChoose;
            _itemVis = currentPlayer.DestroyItem(_data.usedItemIndex);
            _itemVis.visual.DoItemUnselectable();
            _data.usedItemIndex = -1;
            // Requires the used item to be a GetAbillityItem; any other type gives null here and
            // the next line throws a NullReferenceException.
            _item = _itemVis.item as GetAbillityItem;
            // Unlike the fixed strategies in the other item states, the strategy here comes from
            // the item.
            _itemUseStrategy = _item.GetItemUseStrategy();
            currentPlayer.Animator.UpItem(_itemUseStrategy, _itemVis.visual);
        }

        private void OnStartChoose()
        {
            Debug.Log("ВЫБОР");
            currentPlayer.Animator.OnEndCall -= OnStartChoose;

            currentPlayer.OnSelectCard += SelectCard; 
            _data.table.OnSelectCard += SelectCardOnTable;
            if (currentPlayer is PlayerEnemy enemy)
            {
                enemy.OnSelectCardForEffect?.Invoke();
            }
        }

        private void SelectCard(int id)
        {
            Debug.Log("Сделан");
            (ICard Card, CardView cardWorld) = currentPlayer.CardsAndVisuals[id];
            // Returning before the handlers are detached leaves selection open, so the player can
            // pick another card.
            if (Card.IsHasAbillity(_item.CardAbillity)) return;
            
            currentPlayer.OnSelectCard -= SelectCard; 
            _data.table.OnSelectCard -= SelectCardOnTable;
            currentPlayer.Animator.OnEndUseItem += OnEndAnimation;
            
            currentPlayer.Animator.SelectCard(_itemUseStrategy, cardWorld, _itemVis.visual);
        }
        
        private void SelectCardOnTable(int id)
        {
            Debug.Log("Table");
            var pair = _data.table.AllCardVisuals[id]; 
            // Both rejected cases return with the handlers still attached; only the view in Item1
            // is animated.
            if (pair.Item2 != null || pair.Item1.Card.IsHasAbillity(_item.CardAbillity)) return;
            
            currentPlayer.OnSelectCard -= SelectCard; 
            _data.table.OnSelectCard -= SelectCardOnTable;
            currentPlayer.Animator.OnEndUseItem += OnEndAnimation;
            
            currentPlayer.Animator.SelectCard(_itemUseStrategy, pair.Item1, _itemVis.visual);
        }

        private void OnEndAnimation()
        {
            Debug.Log("EXITSTATE");
            currentPlayer.Animator.OnEndUseItem -= OnEndAnimation;
            _itemVis = null;

            // Attack goes to PlayerWalkState, AddCard to PlayerAddCardState, and anything else to
            // PlayerDeffenceState.
            if (_data.walkState == WalkState.Attack)
                fsm.SetState<PlayerWalkState>();
            else if (_data.walkState == WalkState.AddCard)
                fsm.SetState<PlayerAddCardState>();
            else
                fsm.SetState<PlayerDeffenceState>();
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
        }

        public class Factory : PlaceholderFactory<GetAbillityToCardState>
        {
        }
    }
}
