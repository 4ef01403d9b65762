/*
 * Ends a turn. Enter clears every card view from the table and starts a timer. After the
 * configured animation time, Update goes to CardGetState if both the current and defending players
 * still hold cards, and otherwise to StartRoundState. Exit advances the turn: it counts it, moves
 * to the next player unless a skip was requested, turns the pending skip into isPlayerSkipTurn and
 * clears it, and may discard one random card from the defender.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace CardGame.States
{
    public class ClearCardOnTableState : BaseState
    {

        float _currentTime;
        float _animationTime;
        GameData _data;
        CardTransformConfig _config;

        public ClearCardOnTableState(GameData data, CardTransformConfig config, float animationTime)
        {
            _data = data;
            _animationTime = animationTime;
            _config = config;
        }

        public override void Enter()
        {
            _data.CallOnStartState(this);
            Debug.Log("ClearCardOnTableState");
            PlayAnimation();
            _currentTime = 0f;
        }

        public override void Update()
        {
            _currentTime += Time.deltaTime;
            if (_currentTime > _animationTime)
            {
                // Checked before Exit rotates currentPlayer, so it tests the player whose turn
                // just ended.
                if (_data.CurrentPlayer.CardCount != 0 && _data.DeffencePlayer.CardCount != 0)
                {
                    fsm.SetState<CardGetState>();
                }
                else
                    fsm.SetState<StartRoundState>();
            }
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
            _data.turnsCount += 1;
            // With 2 players and currentPlayer 1, the index wraps to 0; with a pending skip, the
            // same player keeps the turn.
            if (!_data.nextPlayerSkipTurn)
                _data.currentPlayer = (_data.currentPlayer + 1) % _data.players.Length;
            _data.isPlayerSkipTurn = _data.nextPlayerSkipTurn;
            _data.nextPlayerSkipTurn = false;

            // A defender holding six or more cards loses one from a random slot, 0 through 5.
            if (_data.DeffencePlayer.CardCount > 5)
            {
                _data.DeffencePlayer.UnloadCard(Random.Range(0, 6)).cardWorld.DestroyCard().Forget();
            }
        }

        void PlayAnimation()
        {
            foreach ((CardView DeffenceCard, CardView CurrentCard) pair in _data.table.AllCardVisuals)
            {
                if (pair.CurrentCard != null)
                {
                    pair.CurrentCard.transform.SetParent(null);
                    DestroyCard(pair.CurrentCard);
                }
                if (pair.DeffenceCard != null)
                    DestroyCard(pair.DeffenceCard);
                  
            }
            // Cleared after the loop, so AllCardVisuals stays intact while it is being iterated.
            _data.table.ClearTable();
        }

        void DestroyCard(CardView card)
        {
            // A Substrated card goes back to its first owner instead of being destroyed: the
            // ability is removed, the card is reloaded into a slot and its view is reattached
            // there. If the first owner is not a Player, the card is destroyed like any other.
            if (card.Card.CardAbillity.HasFlag(CardAbillity.Substrated))
            {
                Player pl = card.CardData.FirstOwner as Player;
                if (pl != null)
                {
                    card.Card.DestroyAbillity(CardAbillity.Substrated);
                    card.transform.SetParent(pl.CardParent);
                    int pos = pl.LoadCard(card.Card);
                    card.ResetOwner(pl, pos);
                    pl.LoadCardVisual(card, pos);
                    card.DoSelected();
                    return;
                }
            }
            card.DestroyCard().Forget();
        }


        public class Factory : PlaceholderFactory<float, ClearCardOnTableState>
        {

        }
    }
}
