/*
 * Shows the items that have arrived on players' tables. For each player it updates turns, then
 * asks the visual controller registered under the player's name to create a view for every tabled
 * item that has none. The wait before moving to PlayerWalkState equals the animation time only if
 * some view was created; otherwise the transition happens on the first Update.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using CardGame.Core;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Zenject;


namespace CardGame.States
{
    public class GetItemsState : BaseState
    {

        float _currentTime;
        float _animationTime;
        float _waitTime;
        GameData _data;
        /// <summary>
        /// Keyed by player name; each array uses the same slot index as that player's TabledItem.
        /// </summary>
        Dictionary<string, ItemVisualController[]> _manipulators;

        public GetItemsState(GameData data, Dictionary<string, ItemVisualController[]> manipulators, float animationTime)
        {
            _data = data;
            _animationTime = animationTime;
            _manipulators = manipulators;
        }

        public override void Enter()
        {
            // Reset on every entry so a previous entry's wait does not carry over.
            _waitTime = 0f;
            PlayAnimation();
            _currentTime = 0f;
        }

        public override void Update()
        {
            _currentTime += Time.deltaTime;
            // With no new items, _waitTime is 0 and any positive deltaTime passes this check.
            if (_currentTime > _waitTime)
            {
                fsm.SetState<PlayerWalkState>();
            }
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
        }

        void PlayAnimation()
        {
            foreach (var pl in _data.players)
            {
                pl.UpdateTurns();
                for (int i = 0; i < pl.TabledItem.Length; i++)
                {
                    if (pl.TabledItem[i] != null)
                    {
                        if (pl.TabledItem[i].visual == null)
                        {
                            _manipulators[pl.Name][i].CreateItem(i, pl.TabledItem[i].item, pl);
                            _waitTime = _animationTime;
                        }
                    }


                }
            }

        }

        public class Factory : PlaceholderFactory<float, GetItemsState>
        {
        }
    }
}
