/*
 * Builds and drives one game. StartGame stores the players and point values in the shared
 * GameData, registers the game states through their Zenject factories, enters the start state and
 * launches a loop that updates the state machine once per frame. LoadData must run first, because
 * StartGame hands the stored card target to two state factories. StopGame and Dispose clear the
 * game data and cancel the loop's token, which ends the loop at its next wait.
 */
using CardGame.Cards;
using CardGame.States;
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;
using Zenject;

namespace CardGame.Core
{
    public class GameController : IDisposable
    {
        private Transform _cardTarget;
        private Transform _cardDestroy;
        private FSM fsm;
        private GameData _gameData;
        private DiContainer _conteiner;
        public IGameData GameData => _gameData;
        private CancellationTokenSource _stopGameToken = null;

        public void LoadData(Transform cardTarget, Transform cardDestroy)
        {
            _cardTarget = cardTarget;
            _cardDestroy = cardDestroy;
        }

        [Inject]
        public GameController(CamController controller, GameData gameData, DiContainer diContainer)
        {
            _conteiner = diContainer;
            _gameData = gameData;
            gameData.camController = controller;
        }

        public void StartGame(Player[] players, int goalPoint, int currentPoint)
        {
            Debug.Log("ИНИЦИАЛИЗАИЯ ИГРЫ");
            fsm = new FSM();
            _stopGameToken = new CancellationTokenSource();
            _gameData.players = players;
            _gameData.goalPoints = goalPoint;
            _gameData.currentPoints = currentPoint;

            // For StartRoundState and UseEffectState the number is the float animationTime their
            // constructors take, so the round start waits 1 second.
            fsm.AddState(Resolve<StartGameState.Factory>().Create(1));
            fsm.AddState(Resolve<StartRoundState.Factory>().Create(1));
            fsm.AddState(Resolve<CardGetState.Factory>().Create());
            fsm.AddState(Resolve<PlayerWalkState.Factory>().Create(_cardTarget));
            fsm.AddState(Resolve<PlayerAddCardState.Factory>().Create(_cardTarget));
            fsm.AddState(Resolve<ClearCardOnTableState.Factory>().Create(1));
            fsm.AddState(Resolve<PlayerDeffenceState.Factory>().Create());
            fsm.AddState(Resolve<UseEffectState.Factory>().Create(2));
            fsm.AddState(Resolve<KillYourselfState.Factory>().Create());
            fsm.AddState(Resolve<ChooseWhoNeedDeadState.Factory>().Create());
            fsm.AddState(Resolve<DestroyCard.Factory>().Create());
            fsm.AddState(Resolve<GetAbillityToCardState.Factory>().Create());
            fsm.AddState(Resolve<AddItemState.Factory>().Create());
            fsm.AddState(Resolve<ResetTrump.Factory>().Create());
            fsm.AddState(Resolve<EndGameState.Factory>().Create(2));
            fsm.AddState(Resolve<GetItemsState.Factory>().Create(2));

            fsm.SetState<StartGameState>();

            // OnStartGame fires before the loop's first fsm.Update, which runs synchronously
            // inside StartGame when UpdateGame is called, up to its first await.
            _gameData.CallOnStartGame();

            UpdateGame().Forget();
        }

        private T Resolve<T>()
        {
            return _conteiner.Resolve<T>();
        }

        /// <summary>
        /// Clears the data before cancelling. A second call finds the token already null and only
        /// clears the data again.
        /// </summary>
        public void StopGame()
        {
            _gameData.CleanGameData();
            _stopGameToken?.Cancel();
            _stopGameToken?.Dispose();
            _stopGameToken = null;
            fsm = null;
        }

        public void Dispose()
        {
            _gameData.CleanGameData();
            _stopGameToken?.Cancel();
            _stopGameToken?.Dispose();
            _stopGameToken = null;
            fsm = null;
        }

        public async UniTask UpdateGame()
        {
            // The token is kept, since StopGame can run inside fsm.Update and clears the field.
            CancellationToken token = _stopGameToken.Token;
            while (true)
            {
                fsm.Update();
                // The loop stops through cancellation rather than through the while condition.
                await UniTask.WaitForEndOfFrame(token);
            }
        }
    }
}
