/*
 * Resolves card effects after play. On entry it ends the game if the points are at zero or at the
 * goal. Otherwise it finds the first table card that is neither covered nor used and has an
 * effect, and hands that card to the matching effect state. With no such card it moves to
 * ClearCardOnTableState.
 */
using CardGame.Cards;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Zenject;

namespace CardGame.States
{
    public class UseEffectState : BaseState
    {
        private float _animationTime;
        private GameData _data;
        private CancellationTokenSource _cts;
        private int _enterCount = 0;
        public UseEffectState(GameData data, CancellationTokenSource cts, float animationTime)
        {
            _data = data;
            _animationTime = animationTime;
            _cts = cts;
        }

        public override void Enter()
        {
            // Counts entries so the dialogue key changes each time: the first entry uses
            // OnUseEffect1, the second OnUseEffect2.
            _enterCount++;

            _data.CallOnStartState(this);

            Debug.Log("UseEffectState");

            // Null marks covered or used slots, so index i here is also the slot id that
            // CardVisuals and UseCard take below.
            IReadOnlyList <ICard> cards = _data.table.NonBlockAndNonUsedCards;
            if (_data.CurrentPoints == _data.GoalPoints || _data.CurrentPoints == 0)
            {
                fsm.SetState<EndGameState>();
                return;
            }
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i] != null && cards[i].CardEffect != null)
                {
                    // Enter returns while the dialogue and card animation play; the state changes
                    // only when UseEffect finishes.
                    UseEffect(cards, i).Forget();
                    return;
                }
            }
            fsm.SetState<ClearCardOnTableState>();
        }

        private async UniTaskVoid UseEffect(IReadOnlyList<ICard> tableCards, int index)
        {
            await DialogableNPCUtills.TryDialogueWithNPC( _data.P2.Animator, $"OnUseEffect{_enterCount}", _cts);
            await _data.table.CardVisuals[index].UseCard();

            switch (tableCards[index].CardEffect.effectType)
            {
                case CardEffectType.KillYourSelf:
                    // Marking the card used drops it from NonBlockAndNonUsedCards, so later passes
                    // through this state skip it.
                    _data.table.UseCard(index);
                    fsm.SetState<KillYourselfState>();
                    return;
                case CardEffectType.ChooseWhoNeedDead:
                    _data.table.UseCard(index);
                    fsm.SetState<ChooseWhoNeedDeadState>();
                    return;
                case CardEffectType.AddItem:
                    _data.table.UseCard(index);
                    fsm.SetState<AddItemState>();
                    return;
                case CardEffectType.SkipYourTurn:
                    _data.table.UseCard(index);
                    fsm.SetState<SkipYourTurnState>();
                    return;
            }
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
        }

        public class Factory : PlaceholderFactory<float, UseEffectState>
        { }
    }
}
