/*
 * Uses a phone item to choose a new trump. The item is used up and its raise animation plays. A
 * human player then gets a dialogue prompt, while an enemy is signalled through an event. The
 * picked hand card becomes _data.Trump, and after the select animation the state returns to the
 * one matching the walk state.
 */
using System.Threading;
using CardGame.Core;
using CardGame.Cards;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

namespace CardGame.States
{
    public class ResetTrump : BaseState
    {
        private GameData _data;
        private MonitorsController _controller;
        private Player currentPlayer;
        private ItemsUser _itemVis;
        private IItemUseStrategy _itemUseStrategy = new UsePhone();
        private CancellationTokenSource _cts;

        public ResetTrump(GameData data, MonitorsController controller, CancellationTokenSource cts)
        {
            _controller = controller;
            _data = data;
            _cts = cts;
        }

        public override void Enter()
        {
            _data.CallOnStartState(this);
            currentPlayer = _data.walkState != WalkState.Deffence ? _data.CurrentPlayer : _data.DeffencePlayer;
            // Subscribed before UpItem starts, so the animation's end call is received.
            currentPlayer.Animator.OnEndCall += OnStartChoose;
            _itemVis = currentPlayer.DestroyItem(_data.usedItemIndex);
            _itemVis.visual.DoItemUnselectable();
            _data.usedItemIndex = -1;
            currentPlayer.Animator.UpItem(_itemUseStrategy, _itemVis.visual);
        }

        private void OnStartChoose()
        {
            Debug.Log("ВЫБОР");
            currentPlayer.Animator.OnEndCall -= OnStartChoose;
            Dialogue().Forget();
        }

        private async UniTaskVoid Dialogue()
        {
            if (!(currentPlayer is PlayerEnemy))
            {
                // Only a human player gets the prompt; the handler below is attached after it
                // ends, so clicks during the dialogue are not received.
                await DialogueManager.Instance.StartDialogue(new DialogueNode() { phrase = "Выбирай нужную масть" }, _cts);
            }
            currentPlayer.OnSelectCard += SelectCard; 
            if (currentPlayer is PlayerEnemy enemy)
            {
                // Prompts the enemy through the same event used by the destroy-card state.
                enemy.OnSelectCardForDestroy?.Invoke();
            }
        }

        private void SelectCard(int id)
        {
            currentPlayer.OnSelectCard -= SelectCard;
            Debug.Log("Сделан");
            ICard card = currentPlayer.CardsAndVisuals[id].Item1;
            currentPlayer.Animator.OnEndUseItem += OnEndAnimation;
            // The trump is set as soon as the card is picked, before the animation, and the card
            // stays in the hand.
            _data.Trump = card;
            currentPlayer.Animator.SelectCard(_itemUseStrategy, currentPlayer.CardsAndVisuals[id].Item2, _itemVis.visual);
        }

        private void OnEndAnimation()
        {
            Debug.Log("EXITSTATE");
            currentPlayer.Animator.OnEndUseItem -= OnEndAnimation;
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
            _data.CallOnEndState(this);
            // Started without awaiting, so Exit returns before the controller's ResetTrump
            // finishes.
            _controller.ResetTrump().Forget();
        }

        public class Factory : PlaceholderFactory<ResetTrump>
        {
        }
    }
}
