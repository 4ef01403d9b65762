/*
 * Base card view bound to one GameUpgrade: loading an upgrade stores it and refreshes the card,
 * and a mouse-down raises the upgrade's OnSelectUpgrade with itself.
 */
using CamInteractions;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class GameUpgradeView : BaseCardView, IMouseDownInteraction
{
    protected GameUpgrade upgrade;
    public void LoadGameUpgrade(GameUpgrade gameUpgrade)
    {
        upgrade = gameUpgrade;
        UpdateCard();
    }
    
    public void MouseDown()
    {
        Debug.Log("Select");
        upgrade.OnSelectUpgrade?.Invoke(upgrade);
    }
    
    public virtual void UpdateCard()
    {
        Debug.Log("ОБНОВЛЕНИЕ");
    }
}
