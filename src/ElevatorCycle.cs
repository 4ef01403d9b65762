/*
 * Runs the floor loop. StartCycle starts a transition and waits for ElevatorAnimController to
 * report its end, then opens the enemy table and visits the current floor. A floor calls
 * FloorEnded when it is done; that exits the floor, closes the table, raises OnExitFloor, advances
 * currentFloor and starts the next transition. All waits use the token of the injected
 * CancellationTokenSource.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;

public class ElevatorCycle
{
    private Floor[] _floors;
    private int currentFloor;

    private EnemyGameTable _enemyGameTable;
    private ElevatorAnimController _elevatorAnimController;

    public event Action<Floor> OnVisitFloor;
    public event Action<Floor> OnExitFloor;

    private CancellationToken _token;

    private bool _transitionEnded;

    public ElevatorCycle(Floor[] floors, ElevatorAnimController elevatorAnimController, EnemyGameTable table, CancellationTokenSource cts)
    {
        _token = cts.Token;

        _elevatorAnimController = elevatorAnimController;
        _enemyGameTable = table;
        _floors = floors;
    }

    public void StartCycle()
    {
        DoTransition().Forget();
    }

    private async UniTask DoTransition()
    {
        // Subscribes before starting and clears the flag, so a true left by the previous
        // transition cannot skip the wait.
        _elevatorAnimController.OnEndTransition += EndTransition;
        _transitionEnded = false;
        _elevatorAnimController.StartFloorTransition();

        // If the token is cancelled, the wait throws inside this forgotten task and the floor is
        // never visited.
        await UniTask.WaitUntil(() => _transitionEnded, cancellationToken: _token);

        _elevatorAnimController.OnEndTransition -= EndTransition;

        VisitFloor().Forget();
    }

    private void EndTransition()
    {
        _transitionEnded = true;
    }

    public async UniTask FloorEnded()
    {
        _floors[currentFloor]?.ExitFloor();

        await _enemyGameTable.CloseTable();

        OnExitFloor?.Invoke(_floors[currentFloor]);

        currentFloor++;

        DoTransition().Forget();
    }

    public async UniTask VisitFloor()
    {
        // Once currentFloor reaches floors.Length (index 3 of a three-floor array), it only logs
        // an error.
        if (_floors != null && _floors.Length > currentFloor)
        {
            await _enemyGameTable.OpenTable();

            _floors[currentFloor].VisitFloor();
            OnVisitFloor?.Invoke(_floors[currentFloor]);
        }
        else
        {
            Debug.LogError("Floors Not Exists");
        }
    }

    public bool IsFinalFloor()
    {
        return false;
    }
}
