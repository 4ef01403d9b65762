/*
 * Drives a monitor that shows text, such as the point count, and plays a pickup animation for an
 * item. Each change is wrapped in the same pixelate, swap and unpixelate transition on the
 * material's _Pixelization value. Print and PlayAnimation keep separate busy flags and return at
 * once when their own kind is running or the token is already cancelled; otherwise they await the
 * sequence's completion. The animation saves the icon transforms before it starts and restores
 * them near its end, so each run starts from the same layout.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MonitorTextItemPrinter : MonoBehaviour, ITextPrinter
{
    [SerializeField] private Material monitorMat;
    [SerializeField] private TMP_Text monitorText;
    [SerializeField] private GameObject animFace;
    [SerializeField] private Image itemIco;
    [SerializeField] private RectTransform pcIco;
    
    private float _minPix;
    private float _maxPix;
    private float _duration;
    
    private bool _isPrintText;
    private bool _isInAnimation;

    private int pixIndex = Shader.PropertyToID("_Pixelization");

    [Space]
    [SerializeField] private float durationSetPosition = 1f;
    [SerializeField] private float durationShake = 1f;
    [SerializeField] private float scaleMult = 1.1f;
    [SerializeField] private int vibrato = 1;
    [SerializeField] private float elasticity = 1f;
    
    private void Start()
    {
        monitorText.gameObject.SetActive(false);
        animFace.SetActive(false);
    }

    public void LoadParams(float minPix, float maxPix, float duration)
    {
        _maxPix = maxPix;
        _minPix = minPix;
        _duration = duration;
    }

    public async UniTask Print(string text, CancellationTokenSource cts)
    {
        if (_isPrintText || cts.IsCancellationRequested)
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

        await UniTask.WaitWhile(() => _isPrintText, PlayerLoopTiming.Update, cts.Token);
    }

    public async UniTask PlayAnimation(Item item, CancellationTokenSource cts)
    {
        if (_isInAnimation || cts.IsCancellationRequested)
        {
            return;
        }

        _isInAnimation = true;
        
        // Captured before the sequence so that the final callback can undo the fly, the shrink and
        // the punch on pcIco.
        var itemPos = itemIco.rectTransform.anchoredPosition; 
        var itemScale = itemIco.rectTransform.localScale;
        var pcScale = pcIco.localScale;

        // The two Join tweens run together with the preceding unpixelate tween, so the icon flies
        // to pcIco and shrinks while the screen clears. The punch strength then scales with
        // pcIco's own scale: for a unit scale and scaleMult 1.1, the vector is (1.1, 1.1, 1.1).
        DOTween.Sequence()
            .Append(monitorMat.DOFloat(_minPix, pixIndex, _duration))
            .AppendCallback(() =>
            {
                monitorText.gameObject.SetActive(false);
                animFace.SetActive(true);
                itemIco.sprite = item.sprite;
            })
            .Append(monitorMat.DOFloat(_maxPix, pixIndex, _duration))
            .Join(itemIco.rectTransform.DOAnchorPos(pcIco.anchoredPosition, durationSetPosition).SetEase(Ease.InSine))
            .Join(itemIco.rectTransform.DOScale(Vector3.zero, durationSetPosition).SetEase(Ease.InSine))
            .Append(pcIco.DOPunchScale(scaleMult*pcScale, durationShake, vibrato, elasticity))
            .Append(monitorMat.DOFloat(_minPix, pixIndex, _duration))
            .AppendCallback(() =>
            {
                // Done while the screen is pixelated, so the reset of positions and scales is
                // hidden.
                monitorText.gameObject.SetActive(true);
                animFace.SetActive(false);
                pcIco.localScale = pcScale;
                itemIco.rectTransform.localScale = itemScale;
                itemIco.rectTransform.anchoredPosition = itemPos;
            })
            .Append(monitorMat.DOFloat(_maxPix, pixIndex, _duration))
            .OnComplete(() => _isInAnimation = false);
            
        // Ends when the whole sequence, the last unpixelation included, has completed.
        await UniTask.WaitWhile(() => _isInAnimation, PlayerLoopTiming.Update, cts.Token);
    }
}
