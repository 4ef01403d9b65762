/*
 * Binds the upgrade flow: GameUpgrader, the repository and the picked-upgrade tally as singletons,
 * and each of the five upgrade types as transient, each given its inspector parameters.
 */
using UnityEngine;
using Zenject;

public class UpgradeInstaller : MonoInstaller
{
    [SerializeField] private Transform target;
    public BaseUpgradeParams CardSharperParams;
    public BaseUpgradeParams KindomParams;
    public BaseUpgradeParams CardMaskingParams;
    public BaseUpgradeParams GetItemsWhenThreeParams;
    public BaseUpgradeParams ChainParams;
    
    public override void InstallBindings()
    {
        // The target transform fills GameUpgrader's Transform parameter, becoming the parent of
        // offered cards.
        Container.Bind<GameUpgrader>().AsSingle().WithArguments(target);
        Container.Bind<GameUpgradeRepository>().AsSingle();
        Container.Bind<GameUpgradesData>().AsSingle();
        
        Container.Bind<CardSharper>().AsTransient().WithArguments(CardSharperParams);
        Container.Bind<Kindom>().AsTransient().WithArguments(KindomParams);
        Container.Bind<CardMasking>().AsTransient().WithArguments(CardMaskingParams);
        Container.Bind<GetItemsWhenThree>().AsTransient().WithArguments(GetItemsWhenThreeParams);
        Container.Bind<Chain>().AsTransient().WithArguments(ChainParams);
    }
}
