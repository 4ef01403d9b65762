/*
 * Serializable bundle of key, display name, description and sprite for one upgrade.
 */
using UnityEngine;

[System.Serializable]
public struct BaseUpgradeParams
{
    public string key;
    public string name;
    public string description;
    public Sprite sprite;
}
