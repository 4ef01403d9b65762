/*
 * Upgrade with no effect when used; its parameters go straight to GameUpgrade.
 */
using UnityEngine;

public class Chain : GameUpgrade
{
    public Chain(BaseUpgradeParams baseUpgradeParams) : base(baseUpgradeParams)
    {
    }

    public override void UseUpgrade()
    {
    }
}
