/*
 * Asset holding the durations and eases for the camera move into and out of the item-get pose. The
 * durations are the seconds passed to DOTween.
 */
using UnityEngine;
using DG.Tweening;

[CreateAssetMenu(fileName = "ItemGetConfig", menuName = "Configs/ItemGetConfig")]
public class ItemGetConfig :ScriptableObject
{
    public float durationToSetPosition = 0.5f;
    public Ease setPositionEase = Ease.Linear;
    public float durationInterval = 1;
    public float durationToReturnPosition = 0.5f;
    public Ease returnPositionEase = Ease.Linear;
}
