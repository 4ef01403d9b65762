/*
 * Bit flags marking card abilities, combinable with bitwise OR.
 */
using System;
using UnityEngine;

namespace CardGame.Cards 
{
    [Flags] 
    public enum CardAbillity
    {
        None = 0,
        Knifed = 1<<0,
        Substrated = 1<<1,

    }

}
