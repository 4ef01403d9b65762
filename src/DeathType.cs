/*
 * Bit flags saying whether the enemy, the player itself, or both can die.
 */
using System;
using UnityEngine;

[Flags]
public enum DeathType
{
    None = 0,
    EnemyCanDie = 1 << 0,
    SelfCanDie = 1 << 1,
}
