/*
 * Base asset for floors: ElevatorCycle calls VisitFloor on arrival and ExitFloor before leaving.
 */
using System;
using UnityEngine;

public abstract class Floor : ScriptableObject
{
    public Action OnFloorEnd;

    public abstract void VisitFloor();
    public abstract void ExitFloor();
}
