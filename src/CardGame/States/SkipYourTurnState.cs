/*
 * Declares a state whose Enter, Update and Exit do nothing, so entering it triggers no action and
 * never changes state on its own.
 */
using CardGame.Core;
using DG.Tweening;
using UnityEngine;


namespace CardGame.States
{
    public class SkipYourTurnState : BaseState
    {
        float _currentTime;
        float _animationTime;
        GameData _data;

        public SkipYourTurnState(GameData data, float animationTime)
        {
            _data = data;
            _animationTime = animationTime;
        }

        public override void Enter()
        {
        }

        public override void Update()
        {
        }

        public override void Exit()
        {
        }
    }
}
