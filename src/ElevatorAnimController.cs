/*
 * Handles the camera side of a floor change. StartFloorTransition flags the transition, resets the
 * camera, subscribes to ElevatorScroller's end event and starts scrolling while the camera shakes
 * in an endless loop. When the scroller reports arrival, the shake is killed, the camera gets a
 * punch, isInTransition clears and OnEndTransition fires.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

public class ElevatorAnimController : MonoBehaviour
{
    [SerializeField] private Transform _camera;
    [SerializeField] private float shakePosDuratuion;
    [SerializeField] private float shakeRotationDuratuion;
    [SerializeField] private Vector3 shakePosStrength;
    [SerializeField] private Vector3 shakeRotationStrength;
    [SerializeField] private float timeToEndTransition;

    [SerializeField] private Vector3 punchRotationStrength;
    [SerializeField] private Vector3 punchPositionStrength;
    [SerializeField] private float punchDuration;

    /// <summary>
    /// Passed to the scroller as toFloor; see its counter logic.
    /// </summary>
    [SerializeField]private int switchToFloor = 2;

    public event Action OnEndTransition;

    public bool isInTransition {  get; private set; } 

    private Sequence sequence;

    public void StartFloorTransition()
    {
        isInTransition = true;
        StartCoroutine(DoTransition());
    }

    private void EndTransition()
    {
        // Unsubscribed at once so later scrolls do not call back here; DoTransition subscribes
        // again each time.
        ElevatorScroller.Instance.OnEndTransition -= EndTransition;

        StartCoroutine(CancelTransition());
    }

    private IEnumerator CancelTransition()
    {
        // Killing the sequence is the only thing that stops the looping shake.
        sequence?.Kill(true);

        sequence = DOTween.Sequence();

        sequence.Append(_camera.DOPunchPosition(punchPositionStrength, punchDuration, 10, 1, false))
                .AppendCallback(() =>
                {
                    isInTransition = false;
                });

        yield return sequence.WaitForCompletion();

        // Reset after the punch so offsets do not build up across transitions.
        _camera.localPosition = Vector3.zero;
        OnEndTransition?.Invoke();
    }

    private IEnumerator DoTransition()
    {
        _camera.localPosition = Vector3.zero;
        _camera.localRotation = Quaternion.identity;

        ElevatorScroller.Instance.OnEndTransition += EndTransition;
        ElevatorScroller.Instance.StartScroll(switchToFloor);

        sequence = DOTween.Sequence();

        sequence.Append(_camera.DOShakePosition(shakePosDuratuion, shakePosStrength, 10, 90, false, false)).SetLoops(-1);

        yield return new WaitForSeconds(timeToEndTransition);
    }
}
