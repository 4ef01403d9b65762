/*
 * Zenject fills the services through Construct before Start runs. Start initializes the scene
 * components and animators, hands the game controller its card target and destroy points, wires
 * Enter to skipping the turn and starts the elevator cycle last. OnDestroy undoes this: it
 * unsubscribes first, then cancels the shared token source before disposing the rest. That way,
 * work watching the token is told to stop before the objects it uses are torn down.
 */
using System.Threading;
using CamInteractions;
using CardGame.Core;
using UnityEngine;
using Zenject;

/// <summary>
/// Sets the game scene going once every object is awake, and undoes it when the scene goes.
/// </summary>
public class GameStarter : MonoBehaviour
{
    [SerializeField] private CamInteractor camInteractor;
    [SerializeField] private AnimationController animationController;
    [SerializeField] private GameStatesReactionController gameStatesReactionController;
    [SerializeField] private Transform cardTarget;
    [SerializeField] private Transform cardDestroy;

    private InputSystem _inputSystem;
    private GameController _gameController;
    private DoorCloserAnimatior _doorCloserAnimatior;
    private ItemGetAnimator _itemGetAnimator;
    private ElevatorCycle _elevatorCycle;
    private Player _player;
    private CancellationTokenSource _cts;

    [Inject]
    private void Construct(InputSystem inputSystem, GameController gameController, DoorCloserAnimatior doorCloserAnimatior,
        ItemGetAnimator itemGetAnimator, ElevatorCycle elevatorCycle, Player player, CancellationTokenSource cts)
    {
        _inputSystem = inputSystem;
        _gameController = gameController;
        _doorCloserAnimatior = doorCloserAnimatior;
        _itemGetAnimator = itemGetAnimator;
        _elevatorCycle = elevatorCycle;
        _player = player;
        _cts = cts;
    }

    private void Start()
    {
        camInteractor.Initialize();
        animationController.Initialize();
        gameStatesReactionController.Initialize();
        _doorCloserAnimatior.Initialize();
        _itemGetAnimator.Initialize();
        // Runs before StartCycle, so the controller already has its card points when the cycle
        // starts.
        _gameController.LoadData(cardTarget, cardDestroy);
        // Enter is the player's way to end an attack, a defence or adding cards.
        _inputSystem.OnEnter += SkipTurn;
        _elevatorCycle.StartCycle();
    }

    private void OnDestroy()
    {
        _inputSystem.OnEnter -= SkipTurn;
        _cts.Cancel();
        camInteractor.Disable();
        animationController.Dispose();
        gameStatesReactionController.Disable();
        _doorCloserAnimatior.Dispose();
        _itemGetAnimator.Dispose();
        _gameController.Dispose();
    }

    /// <summary>
    /// Only a press, passed as true, raises the player's OnSkipTurn; a false call does nothing.
    /// With no subscriber, the null-conditional call does nothing either.
    /// </summary>
    private void SkipTurn(bool isDowned)
    {
        if (isDowned)
            _player.OnSkipTurn?.Invoke();
    }
}
