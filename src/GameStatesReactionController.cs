/*
 * Calls EnterLogic or ExitLogic on the camera interactor as game states start and end. After
 * Initialize it listens to GameData's state start and end events. From the current player and the
 * walk state, it decides whether the local player is the side acting in each state. Disable must
 * be called to detach the same handlers.
 */
using CamInteractions;
using CardGame.Core;
using CardGame.States;
using UnityEngine;
using Zenject;


public class GameStatesReactionController : MonoBehaviour
{
    [SerializeField]
    private CamInteractor camInteractor;
    private GameController _gameController;

    [Inject]
    void Construct(GameController gameController)
    {
        _gameController = gameController;
    }

    public void Initialize()
    {
        _gameController.GameData.OnStartState += OnStartState;
        _gameController.GameData.OnEndState += OnStopState;
    }

    public void Disable()
    {
        _gameController.GameData.OnStartState -= OnStartState;
        _gameController.GameData.OnEndState -= OnStopState;
    }

    private void OnStartState(BaseState state)
    {
        // Any PlayerEnemy counts as the enemy side; every other player counts as local.
        bool isEnemy = _gameController.GameData.CurrentPlayer is PlayerEnemy;
        // Attack and AddCard are the attacking walk states; every other WalkState counts as
        // defending.
        bool isAttack = _gameController.GameData.WalkState == WalkState.Attack
            || _gameController.GameData.WalkState == WalkState.AddCard;

        switch (state)
        {
            case PlayerWalkState:
                if (isEnemy) break;
                camInteractor.EnterLogic();
                break;
            case PlayerDeffenceState:
                if (!isEnemy) break;
                camInteractor.EnterLogic();
                break;
            case DestroyCard:
                // Logic is entered only when the enemy is current and not attacking, or the local
                // player is current and attacking. For example, a PlayerEnemy with
                // WalkState.Attack gives true && true, so it breaks.
                if (isEnemy && isAttack || !isEnemy && !isAttack) break;
                camInteractor.EnterLogic();
                break;
            case GetAbillityToCardState:
                if (isEnemy && isAttack || !isEnemy && !isAttack) break;
                camInteractor.EnterLogic();
                break;
            case ResetTrump:
                if (isEnemy && isAttack || !isEnemy && !isAttack) break;
                camInteractor.EnterLogic();
                break;
            case PlayerAddCardState:
                if (isEnemy) break;
                camInteractor.EnterLogic();
                break;
            default:
                break;
        }
    }

    private void OnStopState(BaseState state)
    {
        // EndGameState is checked before any player test, so camera logic is entered when it stops
        // no matter who is current.
        if (state is EndGameState)
        {
            camInteractor.EnterLogic();
            return;
        }

        bool isEnemy = _gameController.GameData.CurrentPlayer is PlayerEnemy;

        switch (state)
        {
            // Only the walk, defence and add-card states call ExitLogic here. DestroyCard,
            // GetAbillityToCardState and ResetTrump fall to default.
            case PlayerWalkState:
                if (isEnemy) break;
                camInteractor.ExitLogic();
                break;
            case PlayerDeffenceState:
                if (!isEnemy) break;
                camInteractor.ExitLogic();
                break;
            case PlayerAddCardState:
                if (isEnemy) break;
                camInteractor.ExitLogic();
                break;
            default:
                break;
        }
    }
}
