/*
 * Tweens a shader float on a material. Damage eases it quickly to damagePasterization, and
 * ReturnAfterDamage eases it back to basePasterization. Each call kills the previous tween first,
 * so the two never fight over the value.
 */
using UnityEngine;
using DG.Tweening;

public class GetDamageEffect : MonoBehaviour
{
    [SerializeField] private PlayShootAnimations shootAnimation;
    [SerializeField] private float doDamageSpeed = 0.1f;
    [SerializeField] private float durationInterval = 1;
    [SerializeField] private float doReturnSpeed = 2;
    [SerializeField] private string shaderProp;
    [SerializeField] private Material pasteriazationMaterial;
    [SerializeField] private float basePasterization = 30;
    [SerializeField] private float damagePasterization = 3;

    private Tween tween;

    private void Start()
    {
        pasteriazationMaterial.SetFloat(shaderProp, basePasterization);
    }

    /// <summary>
    /// The field holds a material reference, so the value set here reaches every renderer that uses
    /// it. Resetting on disable keeps it from staying at the damaged level.
    /// </summary>
    private void OnDisable()
    {
        pasteriazationMaterial.SetFloat(shaderProp, basePasterization);
    }

    public void Damage()
    {
        tween.Kill();

        tween = pasteriazationMaterial.DOFloat(damagePasterization,
            shaderProp,
            doDamageSpeed)
            .SetEase(Ease.OutCubic);
    }

    public void ReturnAfterDamage()
    {
        tween.Kill();

        tween = pasteriazationMaterial.DOFloat( basePasterization,
            shaderProp,
            doReturnSpeed)
            .SetEase( Ease.InCubic);
    }
}
