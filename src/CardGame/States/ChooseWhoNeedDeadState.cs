/*
 * Plays an NPC dialogue keyed by the entry count, then has the current player choose whom to
 * shoot, with the live shell on a random side. Which players may die comes from GameData flags
 * combined into a DeathType flag set. A fatal shot at the defending player gives the current
 * player points, and any other fatal shot costs the current player points; both amounts come from
 * the damage service. If the defender survives the shot, the next player skips a turn. The state
 * waits for the shot's trailing task before moving to UseEffectState.
 */
using CardGame.Core;
using System;
using System.Threading;
using Unity.VisualScripting;
using UnityEngine;
using Zenject;
using Cysharp.Threading.Tasks;
using static UnityEngine.GraphicsBuffer;

namespace CardGame.States
{
    public class ChooseWhoNeedDeadState : BaseState
    {
        GameData _data;
        Player _pl;
        CancellationTokenSource _cts;
        int _enterCount = 0; 
        ISwitchPointService _switchPointService;
        IGetTargetDamageFromChainService _getTargetDamage;

        public ChooseWhoNeedDeadState(GameData data, IGetTargetDamageFromChainService getTargetDamage, ISwitchPointService switchPointService, CancellationTokenSource cts)
        {
            _getTargetDamage = getTargetDamage;
            _switchPointService = switchPointService;
            _cts = cts;
            _data = data;
        }

        public override void Enter()
        {
            _enterCount++;
            _data.CallOnStartState(this);
            _pl = _data.CurrentPlayer;
            StartUse().Forget();
        }

        async Cysharp.Threading.Tasks.UniTaskVoid StartUse()
        {
            await DialogableNPCUtills.TryDialogueWithNPC(_data.P2.Animator, $"OnChooseKill{_enterCount}", _cts);
            // 0 or 1 with even odds: 0 puts the live shell on the left, 1 on the right.
            int badSide = UnityEngine.Random.Range(0, 2);
            // The flags are OR-ed: if both players may die the value holds EnemyCanDie and
            // SelfCanDie, and if neither may die it is None.
            DeathType deathType = (_data.DeffencePlayerCanDie ? DeathType.EnemyCanDie : DeathType.None) |
                                  (_data.CurrentPlayerCanDie ? DeathType.SelfCanDie : DeathType.None);

            (PlayerType playerType, bool isPlayerDie, UniTask waitTask) res = await _pl.Animator.DoShotWithSelectTarget(badSide == 0 ? BulletType.Left : BulletType.Right, deathType);

            if (res.isPlayerDie)
            {
                // Damage is requested only when someone died.
                int targetValue = _getTargetDamage.GetTargetDamage();
                if (res.playerType == PlayerType.Deffence)
                {
                   await _switchPointService.CurrentPlayerWin(targetValue);
                }
                else
                {
                    await _switchPointService.CurrentPlayerLose(targetValue);
                }
            }
            else
            {
                if (res.playerType == PlayerType.Deffence)
                    _data.nextPlayerSkipTurn = true;
            }
            // The shot's remaining work is awaited after scoring, so the state changes only once
            // it completes.
            await res.waitTask;
            fsm.SetState<UseEffectState>();
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
        }

        public class Factory : PlaceholderFactory<ChooseWhoNeedDeadState>
        {

        }
    }
}
