/*
 * Holds the shared state of one game: table, players, deck, trump, turn flags and point counter.
 * It also relays state and game events from the states to listeners. Players form a ring, with P1
 * at index 0 and P2 at index 1, and the defender is always the player after the current one.
 */
using CardGame.Cards;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CardGame.Core
{
    public class GameData : IGameData
    {
        public CardOnTable table = new CardOnTable();
        public CamController camController;
        public WalkState walkState;

        public bool nextPlayerSkipTurn;
        public Player[] players;
        public event Action OnStartGame;
        public event Action<BaseState> OnStartState;
        public event Action<BaseState> OnEndState;
        public event Action OnEditPoints;
        public int turnsCount;
        public int currentPlayer;
        public int goalPoints;
        public WalkState WalkState => walkState;
        private int _currentPoints;
        /// <summary>
        /// Setting this raises OnEditPoints every time, even when the value doesn't change.
        /// </summary>
        public int currentPoints 
        { 
            get => _currentPoints;
            set
            {
               _currentPoints = value;
                OnEditPoints?.Invoke();
            }
        }
        public bool nextPlayerSkipTurnInNextTurn;
        public bool isPlayerSkipTurn;
        public int usedItemIndex;
        public ICard Trump { get; set; }
        public List<ICard> cards;
        public CardOnTable Table => table;
        public Player P1 => players[0];
        public Player P2 => players[1];
        public Player CurrentPlayer => players[currentPlayer];
        /// <summary>
        /// With two players, current 0 gives defender 1 and current 1 gives defender 0.
        /// </summary>
        public Player DeffencePlayer => players[(currentPlayer + 1) % players.Length];
        public int GoalPoints => goalPoints;
        public int CurrentPoints=> currentPoints;
        /// <summary>
        /// True when the current player sits one step from a game-ending value: for P2, one below
        /// the goal; for P1, at 1, one above zero. With a goal of 5, P2 qualifies at 4 points and
        /// P1 at 1.
        /// </summary>
        public bool CurrentPlayerCanDie
        {
            get
            {
                return (CurrentPlayer == P2 && GoalPoints == CurrentPoints + 1) || (CurrentPlayer == P1 && 1 == CurrentPoints);
            }
        }
        public bool DeffencePlayerCanDie 
        {
            get
            {
                return (DeffencePlayer == P2 && GoalPoints == CurrentPoints + 1) || (DeffencePlayer == P1 && 1 == CurrentPoints);
            }
        }

        public void CallOnStartState(BaseState state)
        {
            OnStartState?.Invoke(state);
        }

        public void CallOnEndState(BaseState state)
        {
            OnEndState?.Invoke(state);
        }

        public void CallOnStartGame()
        {
            OnStartGame?.Invoke();
        }

        /// <summary>
        /// Resets only the table, deck, players, trump, skip flags and turn count. currentPlayer,
        /// the points, the goal and the remaining fields keep their values until something else
        /// sets them.
        /// </summary>
        public void CleanGameData()
        {
            table.ClearTable();
            cards = null;
            players = null;
            Trump = null;

            isPlayerSkipTurn = false;
            nextPlayerSkipTurn = false;
            turnsCount = 0;
        }
    }
}
