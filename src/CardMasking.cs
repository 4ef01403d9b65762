/*
 * Upgrade that wraps two distinct random cards of the scene's card list in CardAddValueDecorator,
 * replacing each in place in that list.
 */
using System;
using System.Collections.Generic;
using CardGame.Cards;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class CardMasking : GameUpgrade
{
    private SceneCardsData _cardData;

    /// <summary>
    /// Picked indexes for one UseUpgrade call, cleared afterwards.
    /// </summary>
    HashSet<int> indexes = new HashSet<int>();
    public CardMasking(BaseUpgradeParams baseUpgradeParams, SceneCardsData cardData) : base(baseUpgradeParams)
    {
        _cardData = cardData;
    }

    public override void UseUpgrade()
    {
        List<ICard> list = _cardData.Cards;
        
        for (int i = 0; i < 2; i++)
        {
            int cardIndex = Random.Range(0, list.Count);
            // A repeat steps forward with wraparound: with 5 cards and index 4 taken, a draw of 4
            // becomes 0.
            while (indexes.Contains(cardIndex))
                cardIndex = (cardIndex + 1) % list.Count;
                
            indexes.Add(cardIndex);
        
            Debug.Log($"Была изменена карта - {list[cardIndex].Value}, {list[cardIndex].Suit}");
            list[cardIndex] = new CardAddValueDecorator(list[cardIndex]);
        }

        indexes.Clear();
    }
}
