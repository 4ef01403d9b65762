/*
 * Plays the item-received sequence. The camera is detached and tweened to a target pose, each
 * item's monitor animation plays in turn, and the camera is reattached to its earlier parent and
 * tweened back to local zero. Initialize creates the cancellation source that every wait uses, and
 * Dispose cancels a wait in progress.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public class ItemGetAnimator : IDisposable
{
    private Transform _camTarget;
    private Transform _cam;
    private ItemGetConfig _config;
    private MonitorsController _monitors;
    private CancellationTokenSource _cts;
    /// <summary>
    /// Shared by the enter and exit steps: each sets it to false before starting its tween, and the
    /// tween's OnComplete sets it to true, which ends that step's WaitUntil.
    /// </summary>
    private bool _animationEnded;

    public ItemGetAnimator(MonitorsController monitorsController, Transform cam, Transform camTarget, ItemGetConfig config)
    {
        _cam = cam;
        _camTarget = camTarget;
        _config = config;
        _monitors = monitorsController;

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

    private UniTask EnterAnimation()
    {
        _cam.parent = null;
        _animationEnded = false;

        DOTween.Sequence()
            .Append(_cam.DOMove(_camTarget.position, _config.durationToSetPosition)
            .SetEase(_config.setPositionEase))
            .Join(_cam.DORotateQuaternion(_camTarget.rotation, _config.durationToSetPosition)
            .SetEase(_config.setPositionEase))
            .OnComplete(() => _animationEnded = true);

        // Cancellation ends this wait but leaves the tween running.
        return UniTask.WaitUntil(() => _animationEnded, cancellationToken: _cts.Token);
    }

    private UniTask ExitAnimation(Transform parent)
    {
        _cam.parent = parent;
        _animationEnded = false;

        DOTween.Sequence()
            .Append(_cam.DOLocalMove(Vector3.zero, _config.durationToReturnPosition)
            .SetEase(_config.returnPositionEase))
            .Join(_cam.DOLocalRotateQuaternion(Quaternion.identity, _config.durationToReturnPosition)
            .SetEase(_config.returnPositionEase))
            .OnComplete(() => _animationEnded = true);

        return UniTask.WaitUntil(() => _animationEnded, cancellationToken: _cts.Token);
    }

    public async UniTask PlayAnimation(Item[] items)
    {
        if (_cts.IsCancellationRequested)
            return;

        // The parent is saved before EnterAnimation clears it, so ExitAnimation can put the camera
        // back.
        Transform parent = _cam.parent;

        await EnterAnimation();

        UnityEngine.Debug.Log("ПОЛУЧЕН ПРЕДМЕТ");
        // Items play one at a time. An empty array still moves the camera in and out.
        foreach (var item in items)
        {
            await _monitors.PlayAnimationGetItem(item);
        }

        await ExitAnimation(parent);
    }

    public async UniTask PlayAnimation(Item item)
    {
        if (_cts.IsCancellationRequested)
            return;

        Transform parent = _cam.parent;

        await EnterAnimation();

        UnityEngine.Debug.Log("ПОЛУЧЕН ПРЕДМЕТ");
        await _monitors.PlayAnimationGetItem(item);

        await ExitAnimation(parent);
    }

}
