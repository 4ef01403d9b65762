/*
 * Lists the card effect kinds, with None first and so the default value.
 */
using UnityEngine;

namespace CardGame.Cards
{
    public enum CardEffectType
    {
        None,
        KillYourSelf,
        ChooseWhoNeedDead,
        SkipYourTurn,
        AddItem
    }
}
