/*
 * Displays an upgrade card's name and sprite, and while the pointer is over it shows the upgrade's
 * name and description in the shared InfoPrinter panel.
 */
using CamInteractions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BaseUpgradeView : GameUpgradeView, IInteractorEnter, IInteractorExit
{
    [SerializeField] private Image image;
    [SerializeField] private TMP_Text text;

    /// <summary>
    /// True between a show and its hide, so repeated enters don't re-show and an exit or destroy
    /// hides only what this card showed.
    /// </summary>
    private bool isShowed;

    public override void UpdateCard()
    {
        text.text = upgrade.BaseUpgradeParams.name;
        image.sprite = upgrade.BaseUpgradeParams.sprite;
    }

    public void OnPointerEnter()
    {
        if (!isShowed)
        {
            InfoPrinter.Instance.ShowInfo(upgrade.BaseUpgradeParams.name, upgrade.BaseUpgradeParams.description);
            isShowed = true;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (isShowed)
        {
            InfoPrinter.Instance.UnShowInfo();
            isShowed = false;
        }
    }

    public void OnPointerExit()
    {
        if (isShowed)
        {
            InfoPrinter.Instance.UnShowInfo();
            isShowed = false;
        }
    }
}
