/*
 * Opens or closes the table by setting the animator's IsClosed bool, then returns a wait of the
 * configured duration so ElevatorCycle can await the animation. Waits use the constructor's token
 * and throw if it is cancelled.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

public class EnemyGameTable
{
    private Animator _animator;
    private float _durationOpenClose;

    private readonly int _isClosed = Animator.StringToHash("IsClosed");

    private CancellationToken _token;

    public EnemyGameTable(Animator animator, float durationOpenClose, CancellationTokenSource cts)
    {
        _token = cts.Token;
        _animator = animator;
        _durationOpenClose = durationOpenClose;
    }
    public UniTask OpenTable()
    {
        _animator.SetBool(_isClosed, false);
        return UniTask.WaitForSeconds(_durationOpenClose,cancellationToken: _token);
    }

    public UniTask CloseTable()
    {
        _animator.SetBool(_isClosed, true);
        return UniTask.WaitForSeconds(_durationOpenClose, cancellationToken: _token);
    }
}
