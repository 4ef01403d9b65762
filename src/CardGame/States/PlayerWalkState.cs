/*
 * Runs the attacker's opening play. Enter takes the value of the first table card, if any: on an
 * empty table any card may be played, and afterwards only cards of that value. After the NPC
 * dialogue and the turn prompt, the input handlers are attached. A skip counts only once a value
 * exists; the state then waits for the last play's delay and moves to PlayerDeffenceState. A fresh
 * cancellation source per Enter, cancelled in Exit, ends the pending waits when the state is left.
 */
using System.Threading;
using CardGame.Core;
using CardGame.Cards;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;
using CardGame.Cards.World;

namespace CardGame.States
{
    public class PlayerWalkState : BaseState
    {
        private GameData _data;
        private Transform _targetPos;
        private int? _cardSelectedValue;
        private IUseItemService _itemService;
        private bool _isSkipTurn;
        private CancellationTokenSource _cts;
        /// <summary>
        /// Counts entries over the object's lifetime and picks the dialogue key: OnWalk1, OnWalk2,
        /// and so on.
        /// </summary>
        private int _enterCount;
        /// <summary>
        /// The delay started by the last played card; a default UniTask completes at once, so with
        /// no play there is no extra wait.
        /// </summary>
        private UniTask _wait;
        private CardTransformConfig _config;
        private CancellationTokenSource _leaveCTS;
        
        private IDoCardsKindomService _cardsKindomService;
        private MonitorsController _controller;

        public PlayerWalkState(GameData data, MonitorsController controller, IDoCardsKindomService doCardsKindomService, CardTransformConfig config, IUseItemService useItemService, CancellationTokenSource cts, Transform targetPos)
        {
            _controller = controller;
            _cardsKindomService = doCardsKindomService;
            _cts = cts;
            _targetPos = targetPos;
            _data = data;
            _itemService = useItemService;
            _config = config;
        }

        public override void Enter()
        {
            _enterCount++;
            // A new source is needed on every entry because Exit disposes the previous one.
            _leaveCTS = new CancellationTokenSource();
            // The last play's delay was cancelled with the previous token if an item was used.
            _wait = default;
            _data.walkState = WalkState.Attack;
            _data.CallOnStartState(this);
            Debug.Log("PlayerWalkState");
            
            var cardsTableData = _data.table.AllCardsInfo;

            if (_data.turnsCount == 0) // Только для первого хода
            {
                foreach (var el in cardsTableData)
                {
                    Debug.Log(el.card);
                }
                Debug.Log(cardsTableData.Count > 0 ? (object)cardsTableData[0].card.Value : "ПУСТО");
            }
            // A table of two 8s gives 8; an empty table gives null, which lets any card be played
            // first.
            _cardSelectedValue = cardsTableData.Count == 0 ? (int?)null : cardsTableData[0].card.Value;
            
            _isSkipTurn = false;
            WalkDialogue().Forget();
        }

        private async UniTaskVoid WalkDialogue()
        {
            // Handlers are attached only after the dialogue ends, so input during it is not
            // received.
            await DialogableNPCUtills.TryDialogueWithNPC(_data.P2.Animator, $"OnWalk{_enterCount}", _cts);
            _data.CurrentPlayer.OnSkipTurn += OnSkipTurn;
            _data.CurrentPlayer.OnSelectItem += SelectItem;
            _data.CurrentPlayer.OnSelectCard += CardSelected;
            await _controller.PrintText( (_data.CurrentPlayer is PlayerEnemy? "Enemy" :"Player") + "Turn");
            if (_data.CurrentPlayer is PlayerEnemy enemy)
            {
                enemy.CallAttack(true);
            }

            // If Exit ran during the awaits above, the source is null or cancelled, and the method
            // stops without waiting or switching state.
            if (_leaveCTS == null || _leaveCTS.Token.IsCancellationRequested) return;

            // Both this wait and the delay are tied to _leaveCTS, so leaving the state cancels
            // them.
            await UniTask.WaitUntil(()=> _isSkipTurn, cancellationToken: _leaveCTS.Token);
            // Lets collectDuration pass after the last played card before the defender's turn
            // begins.
            await _wait;
            fsm.SetState<PlayerDeffenceState>();
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
            if (_data.CurrentPlayer is PlayerEnemy enemy)
            {
                enemy.CallAttack(false);
            }
            
            // Cancelled, disposed and nulled so that WalkDialogue's check sees the state as left.
            _leaveCTS.Cancel();
            _leaveCTS.Dispose();
            _leaveCTS = null;
            _data.CurrentPlayer.OnSkipTurn -= OnSkipTurn;
            _data.CurrentPlayer.OnSelectCard -= CardSelected;
            _data.CurrentPlayer.OnSelectItem -= SelectItem;
        }

        public void OnSkipTurn()
        {
            // A skip before any card is on the table is ignored, so the attacker must play at
            // least once.
            if(_cardSelectedValue.HasValue)
                _isSkipTurn = true;
        }

        public void SelectItem(int id)
        {
            Debug.Log("SelectItem");
            if(_isSkipTurn)
                return;
            Item item = _data.CurrentPlayer.TabledItem[id].item;
            Debug.Log(item);
            _data.usedItemIndex = id;
            _itemService.SelectState(fsm,item,WalkState.Attack);
        }
        
        public void CardSelected(int cardID)
        {
            if(_isSkipTurn)
                return;
            if (!_cardSelectedValue.HasValue || _data.CurrentPlayer.Cards[cardID].Value == _cardSelectedValue)
            {
                var cardData = _data.CurrentPlayer.UnloadCard(cardID);
                cardData.cardWorld.transform.SetParent(_targetPos);
                int id = _data.table.LoadCard(cardData.card, cardData.cardWorld);
                cardData.cardWorld.ResetOwner(_data.table,id);
                // The first play on an empty table sets the value that later plays must match.
                _cardSelectedValue = cardData.card.Value;
                _cardsKindomService.TryCompleteKindom();
                // Each play replaces the previous delay, so the wait counts from the most recent
                // card.
                _wait = UniTask.WaitForSeconds(_config.collectDuration, cancellationToken:_leaveCTS.Token);
            }
        }
        
        public class Factory : PlaceholderFactory<Transform,PlayerWalkState>
        {
        }
    }

}
