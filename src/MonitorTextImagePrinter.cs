/*
 * Switches a monitor between text and a sprite behind a pixelation transition. The material's
 * _Pixelization value tweens to the minimum, the content swaps at that midpoint, then the value
 * tweens back to the maximum. Text and image calls keep separate busy flags: a call that finds its
 * own kind still running returns at once, while a text and an image transition can overlap on the
 * same material. Each call awaits until its sequence completes or the token is cancelled.
 * LoadParams must run first, or both tweens use zero values.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using UniTask = Cysharp.Threading.Tasks.UniTask;

public class MonitorTextImagePrinter: MonoBehaviour, ITextPrinter, IImagePrinter
{
    [SerializeField] private Material monitorMat;
    [SerializeField] private TMP_Text monitorText;
    [SerializeField] private Image image;

    private float _minPix;
    private float _maxPix;
    private float _duration;
    
    private bool _isPrintText;
    private bool _isShowImage;
    private AsyncOperationHandle<Sprite> _spriteHandle;

    /// <summary>
    /// Property ID looked up once per instance, so the tweens do not look it up by name each time.
    /// </summary>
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
                image.gameObject.SetActive(false);
                monitorText.gameObject.SetActive(true);
            })
            .Append(monitorMat.DOFloat(_maxPix, pixIndex, _duration))
            .OnComplete(()=> _isPrintText = false);

        // Cancelling cts ends this wait with OperationCanceledException but does not stop the
        // tween, so the flag still clears on completion.
        await UniTask.WaitWhile(() => _isPrintText, PlayerLoopTiming.Update, cts.Token);
    }

    public async UniTask ShowImage(string spriteKey, CancellationTokenSource cts)
    {
        // The sprite loads before the busy check, so a call that is dropped releases its load.
        var handle = Addressables.LoadAssetAsync<Sprite>(spriteKey);
        var sprite = await handle.ToUniTask();
        
        if (_isShowImage)
        {
            Addressables.Release(handle);
            return;
        }

        _isShowImage = true;
        DOTween.Sequence()
            .Append(monitorMat.DOFloat(_minPix, pixIndex, _duration))
            .AppendCallback(() =>
            {
                monitorText.gameObject.SetActive(false);
                image.sprite = sprite;
                image.gameObject.SetActive(true);
                // The sprite shown before is no longer used.
                if (_spriteHandle.IsValid())
                    Addressables.Release(_spriteHandle);
                // Kept so that the next sprite shown can release this one.
                _spriteHandle = handle;
            })
            .Append(monitorMat.DOFloat(_maxPix, pixIndex, _duration))
            .OnComplete(() => _isShowImage = false);
        
        await UniTask.WaitWhile(() => _isShowImage, PlayerLoopTiming.Update, cts.Token);
    }
}
