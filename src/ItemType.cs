/*
 * Serializable list of the six item kinds a player can hold.
 */
using UnityEngine;

[System.Serializable]
public enum ItemType
{
    PocketFire,
    Knife,
    Substrat,
    Phone,
    Drink,
    NoiseGenerator
}
