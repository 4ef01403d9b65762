/*
 * Upgrade whose use only logs a message; parameters go straight to GameUpgrade.
 */
using UnityEngine;

public class CardSharper : GameUpgrade
{
    public CardSharper(BaseUpgradeParams baseUpgradeParams) : base(baseUpgradeParams)
    {
    }

    public override void UseUpgrade()
    {
        Debug.Log("Применение апгрейда");
    }
}
