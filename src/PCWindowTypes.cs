/*
 * Serializable enum of PC window kinds, whose only value is Items.
 */
using UnityEngine;

[System.Serializable]
public enum PCWindowTypes
{
    Items
}
