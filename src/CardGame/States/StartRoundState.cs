/*
 * Starts a round. On entry it fills the deck from the scene card data, shuffles it, takes the last
 * card as trump, clears both players' hands and gives each player a random item. It then waits
 * animationTime seconds before moving to CardGetState. The monitors start the round on entry and
 * reset the trump display on exit, after the new trump is chosen.
 */
using CardGame.Cards;
using CardGame.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace CardGame.States
{
    public class StartRoundState : BaseState
    {
        private float _currentTime;
        private float _animationTime;

        private GameData _data;
        private SceneCardsData _cardData;
        private IItemCreator _itemCreator;
        private MonitorsController _controller; 

        public StartRoundState(GameData data, MonitorsController controller, SceneCardsData cardData, IItemCreator itemCreator, float animationTime)
        {
            _controller = controller;
            _data = data;
            _animationTime = animationTime;
            _cardData = cardData;
            _itemCreator = itemCreator;
        }

        public override void Enter()
        {
            _data.CallOnStartState(this);

            _controller.StartRound().Forget();
            _data.cards = _cardData.GetCards();
            SuffleCards();
            DestroyPlayersCard();
            PlayAnimation();
            GetItems();
        }

        public override void Update()
        {
            // PlayAnimation restarts the timer on each Enter, so every round waits the full time.
            _currentTime += Time.deltaTime;
            if (_currentTime > _animationTime)            
                fsm.SetState<CardGetState>();            
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
            _controller.ResetTrump().Forget();
        }

        private void PlayAnimation()
        {
            _currentTime = 0;
        }

        private void DestroyPlayersCard()
        {
            _data.CurrentPlayer.DestroyCards();
            _data.DeffencePlayer.DestroyCards();
        }

        private void SuffleCards()
        {
            ICard temp;
            int index = 0;

            // Fisher–Yates shuffle. Random.Range with ints excludes its upper bound, so slot i
            // swaps with a card from i to the end, itself included.
            for (int i = 0; i < _data.cards.Count; i++)
            {
                index = UnityEngine.Random.Range(i, _data.cards.Count);
                temp = _data.cards[i];
                _data.cards[i] = _data.cards[index];
                _data.cards[index] = temp;
            }

            // The deck needs at least one card here. The trump then leaves the deck, so a 36-card
            // deck deals from 35.
            _data.Trump = _data.cards[_data.cards.Count - 1];
            _data.cards.Remove(_data.Trump);
        }

        private void GetItems()
        {
            _data.CurrentPlayer.TryLoadItem(_itemCreator.CreateRandomItem());
            _data.DeffencePlayer.TryLoadItem(_itemCreator.CreateRandomItem());
        }

        public class Factory : PlaceholderFactory<float, StartRoundState>
        { }
    }
}
