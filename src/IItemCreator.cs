/*
 * Contract producing one random Item on each call.
 */
using CardGame.Core;
using UnityEngine;

public interface IItemCreator
{
    Item CreateRandomItem();
}
