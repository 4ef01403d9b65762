/*
 * Exposes read-only match state: both players, the current and defending player, the table, the
 * walk phase, the trump card, and goal and current points. Events report game start, point
 * changes, and the start and end of each state.
 */
using System;
using CardGame.Cards;
using UnityEngine;

namespace CardGame.Core
{
    public interface IGameData
    {
        public event Action OnStartGame;
        public event Action OnEditPoints;

        public event Action<BaseState> OnStartState;
        public event Action<BaseState> OnEndState;

        public Player P1 { get; }
        public Player P2 { get; }
        
        public Player CurrentPlayer { get; }
        public Player DeffencePlayer { get; }

        public CardOnTable Table { get; }

        public WalkState WalkState { get; }

        public ICard Trump { get; }

        public int GoalPoints { get; }
        public int CurrentPoints { get; }
    }
}
