/*
 * Gives the current player one randomly created item after an optional NPC dialogue, then moves
 * the state machine to UseEffectState. The pickup animation plays only when that player is P1.
 * Enter starts the async sequence without awaiting it, so the transition happens once the dialogue
 * and animation finish, not during Enter.
 */
using CardGame.Core;
using System;
using System.Threading;
using Unity.VisualScripting;
using UnityEngine;
using Zenject;

namespace CardGame.States
{
    public class AddItemState : BaseState
    {

        GameData _data;
        Player _pl;
        /// <summary>
        /// Counts entries over the life of this instance and forms the dialogue key, so the first
        /// entry asks for "OnGetItem1" and the second for "OnGetItem2".
        /// </summary>
        int _enterCount = 0;
        IItemCreator _itemCreator;
        CancellationTokenSource _cts;


        ItemGetAnimator _animator;
        public AddItemState(GameData data, ItemGetAnimator itemGetAnimator, CancellationTokenSource cts, IItemCreator itemCreator)
        {
            _animator = itemGetAnimator;
            _cts = cts;
            _data = data;
            _itemCreator = itemCreator;
        }

        public override void Enter()
        {
            _enterCount++;
            _data.CallOnStartState(this);
            StartEnter().Forget();
        }

        async Cysharp.Threading.Tasks.UniTaskVoid StartEnter()
        {
            await DialogableNPCUtills.TryDialogueWithNPC(_data.P2.Animator, $"OnGetItem{_enterCount}", _cts);
            // Read after the dialogue await, so it reflects GameData at that moment rather than at
            // Enter.
            _pl = _data.CurrentPlayer;

            Item item = _itemCreator.CreateRandomItem();
            _pl.TryLoadItem(item);
            if (_pl == _data.P1)
                await _animator.PlayAnimation(item);
            fsm.SetState<UseEffectState>();
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
        }

        public class Factory : PlaceholderFactory<AddItemState>
        {

        }
    }
}
