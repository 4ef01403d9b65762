/*
 * Reacts to each "Shoot" bus action by punching the camera's rotation and flashing a URP Volume's
 * color adjustments. Exposure and contrast ramp to maxExposition and maxContrast over duration
 * seconds, then back over returnDuration. The edits go to the shared profile, so every volume
 * using it sees them. OnDisable unsubscribes and restores the captured base values.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class ReactOnShot : MonoBehaviour
{
    [SerializeField] private Transform camTrans;
    [SerializeField] private float punchDuration = 1;
    [SerializeField] private float punchStrength = 10;
    [SerializeField] private float duration = 0.1f;
    [SerializeField] private float returnDuration = 3f;


    [SerializeField] private float maxExposition = 8f;
    [SerializeField] private float maxContrast = 100f;
    [SerializeField] private Volume volume;

    private float? baseFloatContrast;
    private float? basePosExpo;

    private void OnEnable()
    {
        // The profile must contain a ColorAdjustments component, because First throws otherwise.
        ColorAdjustments colorAdj =
            volume.sharedProfile.components.Where(x => x is ColorAdjustments).Select(x => x as ColorAdjustments)
                .First();

        // ??= keeps the values captured on the first enable, so later enables never take a flashed
        // value as the base.
        basePosExpo ??= colorAdj.postExposure.value;
        baseFloatContrast ??= colorAdj.contrast.value;

        EventBus.Instance.SubscribeOnAction("Shoot", ShootReact);
    }

    private void OnDisable()
    {
        EventBus.Instance.UnsubscribeOnAction("Shoot", ShootReact);

        ColorAdjustments colorAdj =
            volume.sharedProfile.components.Where(x => x is ColorAdjustments).Select(x => x as ColorAdjustments)
                .First();

        colorAdj.postExposure.value = (float)basePosExpo!;
        colorAdj.contrast.value = (float)baseFloatContrast!;
    }

    private void ShootReact()
    {
        camTrans.DOPunchRotation(Vector3.right * punchStrength, punchDuration, 10, 1);

        ColorAdjustments colorAdj =
            volume.sharedProfile.components.Where(x => x is ColorAdjustments).Select(x => x as ColorAdjustments)
                .First();
        // Each shot starts its own coroutine, so rapid shots run overlapping flashes on the same
        // component.
        StartCoroutine(DoReact(colorAdj));
    }

    private IEnumerator DoReact(ColorAdjustments colorAdj)
    {
        float t = 0;
        WaitForEndOfFrame wait = new();

        // With duration 0.1 at 60 fps, t grows by about 0.167 per frame and reaches 1 after 6
        // frames. Lerp clamps t, so any overshoot still lands exactly on the maximum.
        while (t < 1)
        {
            yield return wait;
            t += Time.deltaTime / duration;
            colorAdj.postExposure.value = Mathf.Lerp((float)basePosExpo!, maxExposition, t);
            colorAdj.contrast.value = Mathf.Lerp((float)baseFloatContrast!, maxContrast, t);
        }

        t = 0;

        while (t < 1)
        {
            yield return wait;
            t += Time.deltaTime / returnDuration;
            colorAdj.postExposure.value = Mathf.Lerp(maxExposition, (float)basePosExpo!, t);
            colorAdj.contrast.value = Mathf.Lerp(maxContrast, (float)baseFloatContrast!, t);
        }
    }
}
