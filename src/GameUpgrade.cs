/*
 * Base upgrade offered by the trader, wrapping its parameters. CreateUpgradeCard instantiates the
 * upgrade's Addressables prefab, attaches it to the given parent and binds the view back to this
 * upgrade. UseUpgrade does nothing here, so subclasses supply the effect.
 */
using cherrydev;
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

public class GameUpgrade
{
    public Action<GameUpgrade> OnSelectUpgrade;
    protected BaseUpgradeParams _baseUpgradeParams;
    public BaseUpgradeParams BaseUpgradeParams => _baseUpgradeParams;

    public GameUpgrade(BaseUpgradeParams baseUpgradeParams)
    {
        _baseUpgradeParams = baseUpgradeParams;
    }
    public virtual async UniTask<GameUpgradeView> CreateUpgradeCard(Transform parent, Vector3 pos, Quaternion rotation)
    {
        // The spawn pose is built in world space from parent, then reset as local values after
        // parenting, so the view ends at pos and rotation relative to parent.
        var upgradeObject = await Addressables.InstantiateAsync(_baseUpgradeParams.key, pos+parent.transform.position, rotation*parent.transform.rotation);
        GameUpgradeView upgradeView = upgradeObject.GetComponent<GameUpgradeView>();
        upgradeView.transform.parent = parent;
        upgradeView.transform.localPosition = pos;
        upgradeView.transform.localRotation = rotation;
        upgradeView.LoadGameUpgrade(this);
        return upgradeView;
    }
    public virtual void UseUpgrade()
    {

    }
}
