/*
 * Item asset data: type, display text, sprite, visual prefab, spawn rotation axis, turns to
 * obtain, and pick-up and use durations.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Scriptable Objects/Item")]

public class Item : Entity
{
    public ItemType type;
    public string title;
    public Sprite sprite;
    public int turnsToGetItem;
    public ItemVisual prefab;
    public Vector3 rotateSpawnAxis;
    [TextArea]public string description;
    public float durationUpItem = .4F;
    public float durationUseItem = 1;
}
