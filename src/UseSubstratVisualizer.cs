/*
 * Pours liquid from the opened item. UseItem knocks the bung off as a physics object and sets
 * isOpen. From then on, Update plays the effect and lowers the liquid while the item is tipped far
 * enough. The fill level is shown through the _Min float of a per-instance material copy.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.VFX;
using DG.Tweening;

public class UseSubstratVisualizer : MonoBehaviour, IItemUseVisualizer
{
    [SpaceAttribute]
    [SerializeField] float force = 1;

    [SerializeField] float shakeForce = 1;
    [SerializeField] float shakeDuration = 0.15f;

    [SpaceAttribute]
    [SerializeField] float rotationTrashold = 0.4f;
    [SerializeField] float timeToLoseAllLiquid = 1f;

    [SerializeField] Transform bung;
    [SerializeField] Rigidbody bungPhysPrefab;

    [SerializeField] VisualEffect visualEffect;

    [SpaceAttribute]
    [SerializeField] Renderer liquidMaterialTarget;
    [SerializeField] Material liquidBaseMaterial;
    [SerializeField] float maxValue;
    [SerializeField] float minValue;

    float liquidValue = 1;

    Material liquidMaterial;

    bool isLooseLiquid;
    bool isOpen;

    static readonly int _materialParam = Shader.PropertyToID("_Min"); 

    void Start()
    {
        // A copy, so the level change affects only this renderer and not liquidBaseMaterial.
        liquidMaterial = Instantiate(liquidBaseMaterial);
        liquidMaterialTarget.material = liquidMaterial;

        liquidMaterial.SetFloat(_materialParam, maxValue);
    }

    public void Update()
    {
        if(isOpen)
        {
            // This is 1 when forward points straight down and 0 when it is level. With the default
            // threshold of 0.4, pouring starts once forward is within about 66 degrees of straight
            // down.
            var dot = Vector3.Dot(transform.forward, Vector3.down);

            if (!isLooseLiquid && liquidValue > 0 && dot >= rotationTrashold)
            {
                isLooseLiquid = true;
                visualEffect.Play();
            }
            else if (isLooseLiquid)
            {
                if(liquidValue <= 0 || dot < rotationTrashold)
                {
                    isLooseLiquid = false;
                    visualEffect.Stop();
                }
            }

            if(isLooseLiquid)
            {
                // With timeToLoseAllLiquid at 1, pouring for 0.5 s takes liquidValue from 1 to
                // 0.5, halfway between minValue and maxValue. Lerp clamps, so an overshoot below 0
                // still shows minValue.
                liquidValue -= Time.deltaTime / timeToLoseAllLiquid;
                
                liquidMaterial.SetFloat(_materialParam, Mathf.Lerp(minValue, maxValue , liquidValue));
            }
        }
    }

    public void UseItem()
    {
        bung.gameObject.SetActive(false);

        var bungPhys = Instantiate(bungPhysPrefab, bung.transform.position, bung.transform.rotation);

        // The spawned copy has no parent, so using lossyScale gives it the bung's world size.
        bungPhys.transform.localScale = bung.lossyScale;

        bungPhys.AddForce(bungPhys.transform.forward * force, ForceMode.Impulse);

        transform.DOShakePosition(shakeDuration,Vector3.forward * shakeForce,10);

        isOpen = true;
    }
}
