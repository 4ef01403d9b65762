/*
 * Holds one instance of each of five upgrade types resolved from the Zenject container, and hands
 * out a requested number of distinct ones in random order.
 */
using System;
using System.Linq;
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class GameUpgradeRepository
{
    private List<GameUpgrade> list = new List<GameUpgrade>();

    [Inject]
    public GameUpgradeRepository(DiContainer di)
    {
        list.Add(di.Resolve<CardSharper>());
        list.Add(di.Resolve<Kindom>());
        list.Add(di.Resolve<CardMasking>());
        list.Add(di.Resolve<GetItemsWhenThree>());
        list.Add(di.Resolve<Chain>());
    }

    public GameUpgrade[] GetUpgrades(int count)
    {
        // Too large a count logs an error and returns null instead of an array.
        if (count > list.Count)
        {
            Debug.LogError("Trying get greater elements than contains list");
            return null;
        }

        HashSet<int> indexes = new HashSet<int>();
        GameUpgrade[] upgrades = new GameUpgrade[count];

        for (int i = 0; i < count; i++)
        {
            int randomIndex = Random.Range(0, list.Count);
            // Repeats probe forward with wraparound, e.g. with index 1 taken a draw of 1 gives 2,
            // keeping entries distinct.
            while (indexes.Contains(randomIndex))
                randomIndex = (randomIndex + 1) % list.Count;
            
            indexes.Add(randomIndex);

            upgrades[i] = list[randomIndex];
        }

        return upgrades;
    }
}
