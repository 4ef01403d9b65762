/*
 * Refills hands at the start of a turn. Enter subscribes to the dispenser's open event and opens
 * it. Once it is open, cards are dealt from the end of the shared deck to each player in turn
 * order, up to six each. On the first turn, P1 may first get three same-valued cards if the
 * CardSharper upgrade is owned. All card movement tweens go into one DOTween sequence, whose final
 * callback runs the three-card service for P1 and then closes the dispenser. The close handler
 * moves the machine to GetItemsState, and each handler unsubscribes itself so it fires once per
 * entry.
 */
using CardGame.Cards.World;
using CardGame.Cards;
using CardGame.Core;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Cysharp.Threading.Tasks;
using System;

namespace CardGame.States
{
    public class CardGetState : BaseState
    {
        GameData _data;
        ICardVisualizer _visualizer;
        CardTransformConfig _cardConfig;


        DispancerController _dispancer;
        GameUpgradesData _gameUpgrades;


        IDoWhenGetThreeCardsService _doWhenGetThreeCardsService;
        public CardGetState(GameData data, IDoWhenGetThreeCardsService doWhenGetThreeCardsService, ICardVisualizer cardVisualizer,GameUpgradesData upgradesData, CardTransformConfig cardConfig, DispancerController dispancerController)
        {
            _doWhenGetThreeCardsService = doWhenGetThreeCardsService;
            _gameUpgrades = upgradesData;
            _data = data;
            _visualizer = cardVisualizer;
            _cardConfig = cardConfig;
            _dispancer = dispancerController;
        }

        public override void Enter()
        {
            _dispancer.OnDispancerOpen += DispancerOpen;
            _data.CallOnStartState(this);
            _dispancer.SetDispancerOpen(true);
           
        }


        private void DispancerOpen()
        {
            _dispancer.OnDispancerOpen -= DispancerOpen;
            CardToPlayers();
        }


        private void DispancerClose()
        {
            _dispancer.OnDispancerClose -= DispancerClose;
            fsm.SetState<GetItemsState>();
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
            base.Exit();
        }

        private async UniTaskVoid GetItemWhenGetThree()
        {
            await _doWhenGetThreeCardsService.DoGetItems(_data.P1);
            // The close handler is subscribed before the close request, so it is in place whenever
            // the close event is raised.
            _dispancer.OnDispancerClose += DispancerClose;
            _dispancer.SetDispancerOpen(false);
        }







        void CardToPlayers()
        {
            Debug.Log("Раздача карт до 6");
            Sequence seq = DOTween.Sequence();
            for (int i = 0; i < _data.players.Length; i++)
            {
                // Starts from the current player and wraps around; with 2 players and
                // currentPlayer 1, the order is index 1 then index 0.
                Player pl = _data.players[(i + _data.currentPlayer) % _data.players.Length];
                TryDealCardSharper(pl, seq);
                DealCardsTo6(pl, seq);

                // When the turn is being skipped, only the first player in this order, the current
                // one, is dealt to.
                if (_data.isPlayerSkipTurn)
                    break;
            }

            // Runs only after every spawn tween appended above has played, so the item step starts
            // when the dealing animation ends.
            seq.AppendCallback(() =>
            {
                GetItemWhenGetThree().Forget();
            });
        }

        void TryDealCardSharper(Player pl, Sequence seq)
        {
            // The integer Range excludes its upper bound, giving 0 or 1, so this is an even
            // chance.
            bool resultOfRandomBolean = UnityEngine.Random.Range(0,2) == 1;
            if (pl == _data.P1 && _data.turnsCount == 0 && _data.cards.Count != 0 && resultOfRandomBolean && _gameUpgrades.IsContainsUpgrade<CardSharper>())
            {
                // The card at the end of the deck, the one that would be dealt next, sets the
                // value to match.
                ICard requestedCard = _data.cards[_data.cards.Count - 1];
                List<ICard> result = _data.cards.FindAll(x => requestedCard.Value == x.Value);
                if (result.Count >= 3)
                {

                    // Takes the last three matches in the found list; with 4 matches, indices 3, 2
                    // and 1 are removed from the deck and loaded.
                    for (int i = result.Count - 1; i >= result.Count-3; i--)
                    {
                        ICard card = result[i];
                        _data.cards.Remove(card);
                        LoadCard(pl, card, seq);
                    }
                }
            }
        }

        void DealCardsTo6(Player pl, Sequence seq)
        {
            // Stops at six cards or when the deck runs out, so a hand already holding six or more
            // gets nothing.
            while (pl.CardCount < 6)
            {
                if (_data.cards.Count == 0)
                    break;
                ICard card = _data.cards[_data.cards.Count - 1];
                _data.cards.RemoveAt(_data.cards.Count - 1);
                LoadCard(pl, card, seq);
            }
        }

        void LoadCard(Player pl, ICard card , Sequence seq)
        {
            // A returned position of -1 gets no card view.
            int cardPos = pl.LoadCard(card);
            if (cardPos != -1)
                SpawnCard(pl, seq, cardPos);
        }

        void SpawnCard(Player player, Sequence seq, int spawnPos)
        {
            CardView cardView = _visualizer.CreateCard(player, spawnPos, null, player.CardSpawn.position, player.CardSpawn.rotation );

            cardView.SubscribeOnCard();

            // Moves are appended, so cards rise one after another to a point offset along the
            // spawn's local up axis. Each card is reparented under the hand only after its own
            // move ends.
            seq.Append(cardView.transform.DOMove(player.CardSpawn.position + player.CardSpawn.TransformDirection(new Vector3(0,_cardConfig.distanceForYOnSpawn,0)),_cardConfig.durationForSpawn)) 
                .AppendCallback(() => { cardView.transform.SetParent(player.CardParent); });
            player.LoadCardVisual(cardView, spawnPos); 
        }

        public class Factory : PlaceholderFactory<CardGetState>
        {

        }
    }
}
