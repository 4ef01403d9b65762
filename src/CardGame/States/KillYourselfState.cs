/*
 * Plays an NPC dialogue keyed by the entry count, then has the defending player shoot themselves
 * with the live shell on a random side. Death is possible only if GameData allows the defender to
 * die. A fatal shot gives the current player points sized by the damage service. In every case the
 * shot's trailing task is awaited before the machine moves to UseEffectState.
 */
using CardGame.Core;
using System.Threading;
using Zenject;
using Cysharp.Threading.Tasks;

namespace CardGame.States
{
    public class KillYourselfState : BaseState
    {
        GameData _data;
        Player _pl;
        CancellationTokenSource _cts;
        IDialogable _dialogable;
        ISwitchPointService _switchPointService;
        IGetTargetDamageFromChainService _getTargetDamage;
        int _enterCount;

        public KillYourselfState(GameData data, IGetTargetDamageFromChainService getTargetDamage, ISwitchPointService switchPointService, CancellationTokenSource cts)
        {
            _getTargetDamage = getTargetDamage;
            _switchPointService = switchPointService;
            _data = data;
            _cts = cts;
        }

        public override void Enter()
        {
            if (_dialogable == null)
                _dialogable = _data.P2.Animator.gameObject.GetComponent<IDialogable>();
            _enterCount++;
            _data.CallOnStartState(this);
            // The shooter here is the defender, not the current player.
            _pl = _data.DeffencePlayer;
            Use().Forget();
        }

        async UniTaskVoid Use()
        {
            await DialogableNPCUtills.TryDialogueWithNPC(_data.P2.Animator, $"OnKillYourself{_enterCount}", _cts);
            UnityEngine.Debug.Log(_data.DeffencePlayerCanDie);
            int badSide = UnityEngine.Random.Range(0, 2);

            (bool, UniTask) result = await _pl.Animator.DoShotInSelf(badSide == 0 ? BulletType.Left : BulletType.Right, _data.DeffencePlayerCanDie);
            int targetValue = _getTargetDamage.GetTargetDamage();
            if (result.Item1)
            {
                await _switchPointService.CurrentPlayerWin(targetValue);
            }
            // Awaited after any scoring, so the state changes only when the shot's remaining work
            // completes.
            await result.Item2;
            fsm.SetState<UseEffectState>();
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
        }

        public class Factory : PlaceholderFactory<KillYourselfState>
        {

        }
    }
}
