/*
 * Zenject installer binding one shared InputSystem for the container.
 */
using Zenject;

public class InputInstallerInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<InputSystem>().AsSingle();
    }
}
