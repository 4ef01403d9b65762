/*
 * Registers GameData and GameController with Zenject, each as one shared instance.
 */
using CardGame.Core;
using Zenject;

public class GameControllerInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
         Container.Bind<GameData>().AsSingle();
         Container.Bind<GameController>().AsSingle();
    }
}
