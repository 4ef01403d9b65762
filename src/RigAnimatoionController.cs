/*
 * Blends an animation rig's weight toward 1 or 0 over rigSetDuration seconds, starting from its
 * current weight.
 */
using CardGame.Cards.World;
using System.Collections;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class RigAnimatoionController : MonoBehaviour
{
    [SerializeField] private Rig rig;
    [SerializeField] private float rigSetDuration = 0.1f;

    public void ActivateRig()
    {
        StartCoroutine(SetRig(true));
    }

    public void DeactivateRig()
    {
        StartCoroutine(SetRig(false));
    }

    private IEnumerator SetRig(bool isActive)
    {
        // Starting from the current weight lets a blend start mid-way. Earlier coroutines are not
        // stopped, so opposite blends can run at the same time.
        float from = rig.weight;
        float to = isActive ? 1 : 0;
        float t = 0;
        WaitForEndOfFrame wait = new();

        while (t < 1)
        {
            yield return wait;
            t += Time.deltaTime / rigSetDuration;
            rig.weight = Mathf.Lerp(from, to, t);
        }
    }
}
