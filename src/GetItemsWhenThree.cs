/*
 * Upgrade whose use only logs a message; its parameters go straight to GameUpgrade.
 */
using UnityEngine;
using Zenject;

public class GetItemsWhenThree : GameUpgrade
{
    public GetItemsWhenThree(BaseUpgradeParams baseUpgradeParams) : base(baseUpgradeParams)
    {
    }

    public override void UseUpgrade()
    {
        Debug.Log("Применение апгрейда");
    }
}
