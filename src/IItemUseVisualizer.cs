/*
 * Contract exposing one parameterless UseItem action.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

public interface IItemUseVisualizer
{
    void UseItem();
    
}
