/*
 * Upgrade with no effect on use; parameters go to GameUpgrade.
 */
using UnityEngine;

public class Kindom : GameUpgrade
{
    public Kindom(BaseUpgradeParams baseUpgradeParams) : base(baseUpgradeParams)
    {
    }

    public override void UseUpgrade()
    {
    }
}
