/*
 * Two-value enum naming a Left or a Right bullet kind.
 */
using UnityEngine;

public enum BulletType
{
    Left,
    Right
}
