/*
 * Contract choosing a state machine state for a used item.
 */
using CardGame.Cards;
using UnityEngine;
using CardGame.Core;
using UniRx;
using Zenject;



public interface IUseItemService
{
    public void SelectState(FSM fsm, Item usedItem, WalkState state);
}
