/*
 * Opens a game: Enter refreshes the points display, and Update counts up to animationTime. After
 * that, the door animation and the NPC "OnStart" dialogue run together, and the state moves to
 * StartRoundState once both have finished.
 */
using System.Threading;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

namespace CardGame.States
{
    public class StartGameState : BaseState
    {
        private float _currentTime = 0;
        private float _animationTime;
        private GameData _data;
        private CancellationTokenSource _cts;
        private bool _isStarted;
        private DoorCloserAnimatior _doorCloserAnimatior;
        private MonitorsController _controller;

        public StartGameState(GameData data, MonitorsController  controller,DoorCloserAnimatior doorCloserAnimatior, CancellationTokenSource cts, float animationTime)
        {
            _controller = controller;
            _doorCloserAnimatior = doorCloserAnimatior;
            _data = data;
            _cts = cts;
            _animationTime = animationTime;
        }
        
        public override void Enter()
        {
            _data.CallOnStartState(this);
            _controller.UpdatePoints();
            Debug.Log("StartGameState");
            PlayAnimation();

        }

        public override void Update()
        {
            // Set once the timer fires, so the dialogue starts only once; nothing in this state
            // resets it.
            if (_isStarted)
                return;
            _currentTime += Time.deltaTime;
            if (_currentTime > _animationTime)
            {
                _isStarted = true;
                DialogueWithEnemy().Forget();
            }
        }

        public async UniTaskVoid DialogueWithEnemy()
        {
            // Started before the dialogue so both run at once. The second argument is the points
            // still needed: with current 3 and goal 10 it is 7.
            var setClosedTask = _doorCloserAnimatior.SetClosed(_data.CurrentPoints, _data.GoalPoints - _data.CurrentPoints);
            await DialogableNPCUtills.TryDialogueWithNPC(_data.P2.Animator, $"OnStart", _cts);
            await setClosedTask;
            fsm.SetState<StartRoundState>();
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
        }
        
        private void PlayAnimation()
        {
            _currentTime = 0;
        }


        /// <summary>
        /// The factory supplies animationTime as a runtime argument.
        /// </summary>
        public class Factory : PlaceholderFactory<float,StartGameState>
        {
        }
    }

}
