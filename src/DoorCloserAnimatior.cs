/*
 * Coordinates a row of door closers. SetClosed gives each closer a target state by array position,
 * and the Close/OpenOneCloser methods fly the camera to one closer, flip it and fly back.
 * Initialize must run before DoAnimation, since DoAnimation's wait uses _cts's token. Dispose
 * cancels that wait.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Threading;
using UnityEngine;

public class DoorCloserAnimatior
{
    private Vector3 _puchRotation;
    private DoorCloserAnimations[] _animations;
    private Transform _cam;
    private CancellationTokenSource _cts;

    public DoorCloserAnimatior(DoorCloserAnimations[] animations,
        Vector3 puchRotation,
        Transform cam)
    {
        _animations = animations;
        _puchRotation = puchRotation;
        _cam = cam;
    }

    public void Initialize()
    {
        _cts = new CancellationTokenSource();
    }

    public void Dispose()
    {
        _cts.Cancel();
        _cts.Dispose();
        _cts = null;
    }

    /// <summary>
    /// Example: 5 closers, closedCount 2, openCount 1 gives indices 0–1 Close, 2 Open and 3–4
    /// Inactive. A closer already in its target state is not replayed, and counts beyond the array
    /// length are ignored.
    /// </summary>
    public async UniTask SetClosed(int closedCount, int openCount)
    {
        int closedCountFeedback = 0;
        int openCountFeedback = 0;
        for (int i = 0; i < _animations.Length; i++)
        {
            var item = _animations[i];
            if (closedCountFeedback < closedCount)
            {
                if(item.closerState != DoorCloserAnimations.CloserState.Close)
                    item.PlayClose();
                closedCountFeedback++;
            }
            else
            if (openCountFeedback < openCount)
            {
                if (item.closerState != DoorCloserAnimations.CloserState.Open)
                    item.PlayOpen();
                openCountFeedback++;
            }
            else
            {
                if(item.closerState != DoorCloserAnimations.CloserState.Inactive)
                    item.PlayOpenAsInactive();
            }
        }

        // This two-second wait takes no token, so Dispose does not shorten it.
        await UniTask.WaitForSeconds(2);
    }

    public async UniTask CloseOneCloser()
    {
        // The first Open closer in array order is closed. If there is none, the method returns at
        // once with no camera move.
        DoorCloserAnimations target = FindCloser(x => x == DoorCloserAnimations.CloserState.Open);
        if(target != null)
            await DoAnimation(target, x => x.PlayClose());
    }

    public async UniTask OpenOneCloser()
    {
        DoorCloserAnimations target = FindCloser(x => x == DoorCloserAnimations.CloserState.Close);
        if(target != null)
            await DoAnimation(target, x => x.PlayOpen());
    }


    private async UniTask DoAnimation(DoorCloserAnimations target, System.Action<DoorCloserAnimations> action)
    {
        // The camera is detached so DOMove works in world space. The parent is restored partway
        // through, before the local move back to zero.
        Transform camParent = _cam.parent;
        _cam.parent = null;

        // Timeline: a 2 s move to one unit in front of the closer, facing +Z, then the action, a 1
        // s pause, a 0.5 s punch, a 0.5 s pause, reattaching, and a 2 s local return, 6 s in all.
        DOTween.Sequence()
            .Append(_cam.DOMove(target.transform.position - Vector3.forward, 2))
            .Join(_cam.DORotateQuaternion(Quaternion.LookRotation(Vector3.forward, Vector3.up), 2))
            .AppendCallback(() => action.Invoke(target))
            .AppendInterval(1)
            .Append(_cam.DOPunchRotation(_puchRotation, 0.5f, 10))
            .AppendInterval(0.5f)
            .AppendCallback(() => _cam.parent = camParent)
            .Append(_cam.DOLocalMove(Vector3.zero, 2))
            .Join(_cam.DOLocalRotateQuaternion(Quaternion.identity, 2));

        // The fixed 8 s wait outlasts the 6 s sequence. Cancelling ends the wait but not the
        // tween.
        await UniTask.WaitForSeconds(8, cancellationToken: _cts.Token);
    }

    private DoorCloserAnimations FindCloser(System.Func<DoorCloserAnimations.CloserState, bool> condition)
    {
        foreach (var item in _animations)
        {
            if (condition.Invoke(item.closerState))
            {
                return item;
            }
        }

        return null;
    }
}
