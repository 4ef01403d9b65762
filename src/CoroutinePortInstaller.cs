/*
 * Binds the CoroutinePort assigned in the inspector to the Zenject container for injection.
 */
using Zenject;

public class CoroutinePortInstaller : MonoInstaller
{
    public CoroutinePort port;

    public override void InstallBindings()
    {
        Container.Bind<CoroutinePort>().FromInstance(port);
    }
}
