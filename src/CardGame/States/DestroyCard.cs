/*
 * Removes one card that the acting player picks from their hand or from the table, then returns to
 * the turn state that matches the recorded walk state. Enter uses up the item at the stored index
 * and starts the raise animation. When that animation ends, selection is enabled on both the hand
 * and the table. The first pick detaches both handlers, so only one card is taken. If the card
 * came from the hand and the deck still holds cards, the dispenser is opened and cards are dealt
 * from the end of the deck list. The dispenser is closed before the state switch.
 */
using CardGame.Core;
using CardGame.Cards;
using CardGame.Cards.World;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace CardGame.States
{
    public class DestroyCard : BaseState
    {
        private GameData _data;
        private ICardVisualizer _visualizer;
        private Player currentPlayer;
        private CardTransformConfig _config;
        /// <summary>
        /// Fixed for this state, and passed to every animation call in it, so raise, select and use
        /// all play the same item's motions.
        /// </summary>
        private IItemUseStrategy _itemUseStrategy = new UsePocketFire();
        private DispancerController _dispancer;
        private ItemsUser _itemVis;
        /// <summary>
        /// Set by the two selection handlers and read in OnEndAnimation: only a removal from the
        /// hand leads to a refill from the deck.
        /// </summary>
        private bool _isSelectHandCard; // <--- ВАЖНО: Флаг источника карты

        public DestroyCard(GameData data, ICardVisualizer cardVisualizer, DispancerController dispancer, CardTransformConfig config)
        {
            _visualizer = cardVisualizer;
            _data = data;
            _config = config;
            _dispancer = dispancer;
        }

        public override void Enter()
        {
            _data.CallOnStartState(this);
            // In Deffence the defender is the one using the item; in Attack and AddCard it is the
            // current player.
            currentPlayer = _data.walkState != WalkState.Deffence ? _data.CurrentPlayer : _data.DeffencePlayer;
            // Reads usedItemIndex before it is reset to -1 below; the item is taken off the player
            // here and its view is kept for the animations.
            _itemVis = currentPlayer.DestroyItem(_data.usedItemIndex);
            _itemVis.visual.DoItemUnselectable();
            // Subscribed before UpItem starts, so an end call raised by the animation reaches
            // OnStartChoose.
            currentPlayer.Animator.OnEndCall += OnStartChoose;
            currentPlayer.Animator.UpItem(_itemUseStrategy, _itemVis.visual);
            _data.usedItemIndex = -1;
        }

        private void OnStartChoose()
        {
            Debug.Log("ВЫБОР");
            // Unsubscribing keeps a later end call from attaching the selection handlers a second
            // time.
            currentPlayer.Animator.OnEndCall -= OnStartChoose;
            currentPlayer.OnSelectCard += SelectCard; 
            _data.table.OnSelectCard += SelectCardOnTable;
            // An enemy is prompted through its own event; a human player picks by clicking.
            if (currentPlayer is PlayerEnemy enemy)
            {
                enemy.OnSelectCardForDestroy?.Invoke();
            }
        }

        private void SelectCard(int id)
        {
            Debug.Log("Сделан");
            // Both handlers are removed, so a second click on the hand or the table does nothing
            // while the animation plays.
            currentPlayer.OnSelectCard -= SelectCard; 
            _data.table.OnSelectCard -= SelectCardOnTable;
            currentPlayer.Animator.OnEndUseItem += OnEndAnimation;

            // Устанавливаем флаг: выбрали из руки
            _isSelectHandCard = true;

            // UnloadCard takes the card out of the hand; only its view is passed on to the
            // animation.
            CardView destroyedCardVisual = currentPlayer.UnloadCard(id).cardWorld;
            currentPlayer.Animator.SelectCard(_itemUseStrategy, destroyedCardVisual, _itemVis.visual);
        }
        
        private void SelectCardOnTable(int id)
        {
            currentPlayer.OnSelectCard -= SelectCard;
            _data.table.OnSelectCard -= SelectCardOnTable;
            currentPlayer.Animator.OnEndUseItem += OnEndAnimation;

            // Устанавливаем флаг: выбрали со стола
            _isSelectHandCard = false;

            // The table removes the card itself and hands back its view for the animation.
            CardView destroyedCardVisual = _data.table.DestroyCard(id);
            currentPlayer.Animator.SelectCard(_itemUseStrategy, destroyedCardVisual, _itemVis.visual);
        }

        private void OnEndAnimation()
        {
            currentPlayer.Animator.OnEndUseItem -= OnEndAnimation;

            // ПРОВЕРКА: Если выбрали из руки И в прикупе есть карты -> открываем диспенсер
            if (_isSelectHandCard && _data.cards.Count > 0)
            {
                // A removal from the hand with a non-empty deck leads to a refill: the start event
                // is raised again for this state and the dispenser is opened, and dealing waits
                // for its open event.
                _dispancer.OnDispancerOpen += DispancerOpen;
                _data.CallOnStartState(this);
                _dispancer.SetDispancerOpen(true);
            }
            else // Иначе (либо выбрали со стола, либо в прикупе не осталось карт)
            {
                // Walk state Attack returns to PlayerWalkState, AddCard returns to
                // PlayerAddCardState, and any other value returns to PlayerDeffenceState.
                if (_data.walkState == WalkState.Attack)
                    fsm.SetState<PlayerWalkState>();
                else if (_data.walkState == WalkState.AddCard)
                    fsm.SetState<PlayerAddCardState>();
                else
                    fsm.SetState<PlayerDeffenceState>();
            }
        }
        
        public void DispancerOpen()
        {
            // Unsubscribed first, so a later open event cannot deal a second time.
            _dispancer.OnDispancerOpen -= DispancerOpen;
            CardToPlayer();
        }

        private void CardToPlayer()
        {
            var sequence = DOTween.Sequence();
            // Runs once per player, and every pass loads into currentPlayer. With two players and
            // five deck cards, the acting player gets the last two cards and three remain.
            for (int i = 0; i < _data.players.Length; i++)
            {
                if (_data.cards.Count != 0)
                {
                    // LoadCard returns a hand slot, or -1 when no slot is used. On -1 no view is
                    // spawned, but the card is still removed from the deck on the next step.
                    int spawnPoint = currentPlayer.LoadCard(_data.cards[_data.cards.Count - 1]);
                    if (spawnPoint != -1)
                        SpawnCard(currentPlayer, sequence, spawnPoint);

                    _data.cards.RemoveAt(_data.cards.Count - 1);
                }
            }
            
            // Appended after all spawn tweens, so the dispenser is asked to close only once every
            // dealt card has finished moving.
            sequence.AppendCallback(() =>
            {
                _dispancer.OnDispancerClose += DispancerClose;
                _dispancer.SetDispancerOpen(false);
            });
        }
        
        private void SpawnCard(Player player, Sequence seq, int spawnPos)
        {
            CardView cardView = _visualizer.CreateCard(player, spawnPos,null, player.CardSpawn.position, player.CardSpawn.rotation);
            cardView.SubscribeOnCard();
            // Each card rises by distanceForYOnSpawn along the spawn point's local up axis over
            // durationForSpawn. Appending plays the cards one after another, and each is
            // reparented under CardParent once its move ends.
            seq.Append(cardView.transform.DOMove(player.CardSpawn.position + player.CardSpawn.TransformDirection(new Vector3(0,_config.distanceForYOnSpawn,0)), _config.durationForSpawn))
                .AppendCallback(() => cardView.transform.SetParent(player.CardParent));
            // Registers the view in the same slot index that LoadCard returned for the card data.
            player.LoadCardVisual(cardView, spawnPos);
        }

        private void DispancerClose()
        {
            _dispancer.OnDispancerClose -= DispancerClose;
            _itemVis = null;

            if (_data.walkState == WalkState.Attack)
                fsm.SetState<PlayerWalkState>();
            else if (_data.walkState == WalkState.AddCard)
                fsm.SetState<PlayerAddCardState>();
            else
                fsm.SetState<PlayerDeffenceState>();
        }

        public override void Exit()
        {
            // Exit only raises the end event; each subscription was already removed in its own
            // handler.
            _data.CallOnEndState(this);
        }

        public class Factory : PlaceholderFactory<DestroyCard>
        {
        }
    }
}
