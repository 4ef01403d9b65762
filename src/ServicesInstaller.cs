/*
 * Binds each game-rule service interface to its implementation as one shared instance, after
 * handing the container to G.
 */
using Zenject;

public class ServicesInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        // Floors, animation events and item strategies reach the services through G.
        G.Load(Container);

        // AsSingle gives one instance per binding, made on first resolve and reused by every
        // consumer.
        Container.Bind<ICheckCardBeatService>().To<CheckCardBeatService>().AsSingle();
        Container.Bind<IUseItemService>().To<UseItemService>().AsSingle();
        Container.Bind<ISwitchPointService>().To<SwitchPointService>().AsSingle();
        Container.Bind<IGetTargetDamageFromChainService>().To<GetTargetDamageFromChainService>().AsSingle();
        Container.Bind<IDoCardsKindomService>().To<DoCardsKindomService>().AsSingle();
        Container.Bind<IDoWhenGetThreeCardsService>().To<DoWhenGetThreeCardsService>().AsSingle();
        Container.Bind<EnemyAILoader>().AsSingle();
    }
}
