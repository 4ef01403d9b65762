/*
 * Drives a card's visual lifecycle. Start clones the assigned material so shader changes touch
 * only this card, sets the edge property to its maximum, then calls the Initalize hook that
 * subclasses can override. DestroyCard plays particles and sound, tweens the property down to its
 * minimum while shaking the card, then detaches the particles and destroys the card. UseCard plays
 * its own effect and a shake without destroying anything. Both return a wait of destroyDuration,
 * so callers can await the animation.
 */
using CardGame.Cards.World;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Threading;
using UnityEngine;
using UnityEngine.VFX;

public class BaseCardView : MonoBehaviour
{
    [SerializeField] private CardTransformConfig cardTransformConfig;
    [SerializeField] private Material material;
    [SerializeField] private MeshRenderer mesh;

    [SerializeField] private CardEffectDestroyer effect;
    [SerializeField] private VisualEffect useEffect;

    private Material _currentMaterial;

    private static readonly int shaderProperty = Shader.PropertyToID("_StepEdgeBaseColor");


    private void Start()
    {
        // Per-card copy, so tweening the float does not change every renderer that shares the
        // asset; OnDestroy releases it.
        _currentMaterial = Instantiate(material);
        

        mesh.material = _currentMaterial;
        _currentMaterial.SetFloat(shaderProperty, cardTransformConfig.maxMaterialFloat);

        Initalize();
    }

    protected virtual void OnDestroy()
    {
        Destroy(_currentMaterial);
    }

    protected virtual void Initalize()
    { 
    }

    public UniTask DestroyCard(CancellationToken token = default)
    {
        // An already cancelled token returns a completed task and plays nothing.
        if (token.IsCancellationRequested)
        {
            return default;
        }

        effect.Play();

        AudioEffectUnilites.SpawnAudio(cardTransformConfig.destroyAudio);

        var sequence = DOTween.Sequence();

        sequence.Append(_currentMaterial.DOFloat(cardTransformConfig.minMaterialFloat, shaderProperty, cardTransformConfig.destroyDuration))
                .Join(transform.DOShakeRotation(cardTransformConfig.destroyDuration, new Vector3(0, 0, 1)))
                .AppendCallback(() => 
                {
                    effect.Stop();
                    // Unparented so the particles outlive Destroy(gameObject) below and remove
                    // themselves after destroyParticlesDuration.
                    effect.transform.parent = null;
                    effect.Destroy(cardTransformConfig.destroyParticlesDuration);
                    Destroy(gameObject);
                });

        // The wait is separate from the sequence, so cancelling the token ends only the wait; the
        // tween and the destruction still run.
        return UniTask.WaitForSeconds(cardTransformConfig.destroyDuration, cancellationToken: token);
    }

    public UniTask UseCard()
    {
        useEffect.Play();

        AudioEffectUnilites.SpawnAudio(cardTransformConfig.useAudio);

        var sequence = DOTween.Sequence();

        // The shake and the returned wait both reuse destroyDuration.
        sequence.Append(transform.DOShakeRotation(cardTransformConfig.destroyDuration, new Vector3(0, 0, 1)))
                .AppendCallback(() =>
                {
                    useEffect.Stop();
                });

        return UniTask.WaitForSeconds(cardTransformConfig.destroyDuration);
    }
}
