/*
 * Lets the current player throw extra cards onto the table when their value matches a value
 * already there, and lets them use items meanwhile. The allowed values are rebuilt from the table
 * on each Enter. Update waits for a skip and for collectDuration to pass since the last added
 * card. It then goes to PlayerDeffenceState if any card was added, otherwise to UseEffectState. An
 * item use leaves for an item state, which comes back here with walkState still AddCard.
 */
using System.Collections.Generic;
using CardGame.Cards;
using CardGame.Cards.World;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace CardGame.States
{
    public class PlayerAddCardState : BaseState
    {
        /// <summary>
        /// Counted up in Update and reset to 0 by PlayAnimation whenever a card is added; Enter
        /// does not reset it.
        /// </summary>
        private float _currentTime = 0;

        private GameData _data;
        private Transform _targetPos;
        private IUseItemService _itemService;
        private bool _isSkipTurn;
        private bool _isAddedCard;
        private IDoCardsKindomService _cardsKindomService;
        private CardTransformConfig _config;
        private MonitorsController _controller;

        /// <summary>
        /// Distinct values of the table cards at Enter; a hand card may be added only if its value
        /// is in this set.
        /// </summary>
        private HashSet<int> _cardsValues = new HashSet<int>();
        
        public PlayerAddCardState(GameData data, MonitorsController controller, CardTransformConfig config, IDoCardsKindomService doCardsKindomService, IUseItemService useItemService, Transform targetPos)
        {
            _controller = controller;
            _config = config;
            _targetPos = targetPos;
            _data = data;
            _itemService = useItemService;
            _cardsKindomService = doCardsKindomService;
        }

        public override void Enter()
        {
            // An item state returns here with walkState still AddCard; cards added before it stay
            // added.
            if (_data.walkState != WalkState.AddCard)
                _isAddedCard = false;
            // Assigned after the check above, so the check still sees the walk state of the state
            // being left.
            _data.walkState = WalkState.AddCard;
            _data.CallOnStartState(this);
            Debug.Log("PlayerAddCardState");
            
            IReadOnlyList<ICard> cards = _data.table.AllCards;
            // Cleared so values from an earlier entry do not remain allowed.
            _cardsValues.Clear();
            foreach (var el in cards)
            {
                if (el != null && !_cardsValues.Contains(el.Value))
                {
                    _cardsValues.Add(el.Value);
                }
            }
            
            _isSkipTurn = false;
            // All three subscriptions are removed in Exit, including when an item state is
            // entered.
            _data.CurrentPlayer.OnSkipTurn += OnSkipTurn;
            _data.CurrentPlayer.OnSelectItem += SelectItem;
            _data.CurrentPlayer.OnSelectCard += CardSelected;
            // Forget runs the prompt without awaiting it, so Enter returns and Update starts
            // ticking at once.
            Start().Forget();
        }

        public async UniTaskVoid Start()
        {
            await _controller.PrintText( (_data.CurrentPlayer is PlayerEnemy? "Enemy" :"Player") + "AddCard");
            
            if (_data.CurrentPlayer is PlayerEnemy enemy)
            {
                // Turned off again with CallAddCard(false) in Exit.
                enemy.CallAddCard(true);
            }
        }

        public override void Update()
        {
            // Counting stops just past the limit, so the value stays bounded while the state
            // idles.
            if (_currentTime <= _config.collectDuration)
            {
                _currentTime+=Time.deltaTime;
            }
            // With collectDuration 1.5 and a card added just before the skip, the switch happens
            // about 1.5 s after that card. A skip with no recent card switches on the next frame
            // once the timer has passed the limit.
            if (_isSkipTurn && _currentTime > _config.collectDuration)
            {
                // Newly added cards must be answered, so the defender gets another turn.
                if (_isAddedCard)
                {
                    fsm.SetState<PlayerDeffenceState>();
                }
                else
                {
                    fsm.SetState<UseEffectState>();
                }
            }
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
            if (_data.CurrentPlayer is PlayerEnemy enemy)
            {
                enemy.CallAddCard(false);
            }
            _data.CurrentPlayer.OnSkipTurn -= OnSkipTurn;
            _data.CurrentPlayer.OnSelectCard -= CardSelected;
            _data.CurrentPlayer.OnSelectItem -= SelectItem;
        }

        public void OnSkipTurn()
        {
            _isSkipTurn = true;
        }

        public void SelectItem(int id)
        {
            // Once skip is pressed, items can no longer be used.
            if(_isSkipTurn)
                return;
            Item item = _data.CurrentPlayer.TabledItem[id].item;
            // Stored for the item state, which reads it and then resets it to -1.
            _data.usedItemIndex = id;
            _itemService.SelectState(fsm,item,WalkState.AddCard);
        }
        
        public void CardSelected(int cardID)
        {
            Debug.Log($"cardsId = {cardID}");
            // With table values {6, 9}, a hand card of value 9 is moved to the table and a 7 is
            // ignored.
            if (!_isSkipTurn && _cardsValues.Contains(_data.CurrentPlayer.Cards[cardID].Value))
            {
                _isAddedCard = true;
                var cardData = _data.CurrentPlayer.UnloadCard(cardID);
                cardData.cardWorld.transform.SetParent(_targetPos);
                // LoadCard returns the table index, and ResetOwner points the view at the table
                // under that index.
                int id = _data.table.LoadCard(cardData.card, cardData.cardWorld);
                cardData.cardWorld.ResetOwner(_data.table,id);
                _cardsKindomService.TryCompleteKindom();
                // Only restarts the collect timer, delaying the end of the state.
                PlayAnimation();
            }
        }

        private void PlayAnimation()
        {
            _currentTime = 0;
        }
        
        public class Factory : PlaceholderFactory<Transform,PlayerAddCardState>
        {
        }
    }
}
