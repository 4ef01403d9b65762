/*
 * Replaces the monitor's text behind a pixelation transition: _Pixelization tweens down to the
 * minimum, the text is set and shown, then the value tweens back up. Only one transition runs at a
 * time, and a call made during one returns at once without waiting.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class MonitorTextPrinter: MonoBehaviour, ITextPrinter
{
    [SerializeField] private Material monitorMat;
    [SerializeField] private TMP_Text monitorText;

    private float _minPix;
    private float _maxPix;
    private float _duration;
    
    private bool _isPrintText;
    
    private int pixIndex = Shader.PropertyToID("_Pixelization");

    private void Start()
    {
        monitorText.gameObject.SetActive(false);
    }

    public void LoadParams(float minPix, float maxPix, float duration)
    {
        _maxPix = maxPix;
        _minPix = minPix;
        _duration = duration;
    }

    public async UniTask Print(string text, CancellationTokenSource cts)
    {
        if (_isPrintText)
        {
            return;
        }

        _isPrintText = true;
        DOTween.Sequence()
             .Append(monitorMat.DOFloat(_minPix, pixIndex, _duration))
            .AppendCallback(() =>
            {
                monitorText.text = text;
                monitorText.gameObject.SetActive(true);
            })
            .Append(monitorMat.DOFloat(_maxPix, pixIndex, _duration))
            .OnComplete(()=> _isPrintText = false);

        // Completes when the sequence finishes, or throws OperationCanceledException if cts is
        // cancelled first.
        await UniTask.WaitWhile(() => _isPrintText, PlayerLoopTiming.Update, cts.Token);
    }
}
