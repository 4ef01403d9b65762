/*
 * Represents one item lying on a player's table. LoadItem binds it to an owner and a slot index. A
 * click forwards that index to the owner's SelectItem. Hovering shows the item's name and
 * description through InfoPrinter. UseItem hands off to the IItemUseVisualizer on the same object,
 * if there is one.
 */
using UnityEngine;
using CardGame.Core;
using CamInteractions;
using UnityEngine.Rendering;
using DG.Tweening;
using TMPro;
using Cysharp.Threading.Tasks;

public class ItemVisual : MonoBehaviour, IMouseDownInteraction, IInteractorEnter, IInteractorExit
{
    [HideInInspector] public bool isCanBeSelected = true;

    public Item Item => _item;

    private IItemUseVisualizer _visualizer;

    private int _index;
    private Player _owner;
    private Item _item;
    /// <summary>
    /// True while this object's info is on screen. It pairs each ShowInfo with one UnShowInfo,
    /// including when the object is destroyed while hovered.
    /// </summary>
    private bool isShowed;

    private Collider _collider;

    private void Start()
    {
        _collider = GetComponent<Collider>();

        _visualizer = GetComponent<IItemUseVisualizer>();
    }

    public void UseItem()
    {
        _visualizer?.UseItem();
    }

    /// <summary>
    /// Must run before any hover or click, because both read _item and _owner.
    /// </summary>
    public void LoadItem(int index, Player owner)
    {
        _index = index;
        _owner = owner;
        _item = owner.TabledItem[_index].item;
    }

    public void MouseDown()
    {
        if (isCanBeSelected)
            _owner.SelectItem(_index);
    }

    public void DoItemUnselectable()
    {
        _collider.enabled = false;
    }

    public void OnPointerEnter()
    {
        if(!isShowed)
        {
            InfoPrinter.Instance.ShowInfo(_item.Name, _item.description);
            isShowed = true;
        }
    }

    private void OnDestroy()
    {
        if (isShowed)
        {
            InfoPrinter.Instance.UnShowInfo();
            isShowed = false;
        }
    }

    public void OnPointerExit()
    {
        if(isShowed)
        {
            InfoPrinter.Instance.UnShowInfo();
            isShowed = false;
        }
    }
}
