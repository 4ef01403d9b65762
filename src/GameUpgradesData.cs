/*
 * Tallies chosen upgrades by runtime type, keeping the first instance of each type and its pick
 * count.
 */
using System;
using System.Collections.Generic;

public class GameUpgradesData
{
    private Dictionary<Type, (GameUpgrade, int)> _upgrades = new Dictionary<Type, (GameUpgrade, int)>();

    public IReadOnlyDictionary<Type,(GameUpgrade,int)> Upgrades => _upgrades;

    public event Action OnEditedUpgradeList;

    public void LoadUpgrade(GameUpgrade upgrade)
    {
        Type type = upgrade.GetType();
        if (_upgrades.ContainsKey(type))
        {
            (GameUpgrade, int) tuple = _upgrades[type];
            tuple.Item2++;
            _upgrades[type] = tuple;
        }
        else
            _upgrades[type] = (upgrade, 1);
    }

    public bool IsContainsUpgrade<T>() where T : GameUpgrade => _upgrades.ContainsKey(typeof(T));

    /// <summary>
    /// Throws if that type was never loaded.
    /// </summary>
    public int UpgradeCount<T>() where T : GameUpgrade => _upgrades[typeof(T)].Item2;
}
