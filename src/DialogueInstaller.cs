/*
 * Registers the scene printer as ITextPrinter along with single repository and manager instances;
 * NonLazy builds the manager at install time so DialogueManager.Instance is set early.
 */
using UnityEngine;
using Zenject;

public class DialogueInstaller : MonoInstaller
{
    [SerializeField] private BaseTextPrinter printer;

    public override void InstallBindings()
    {
        Container.Bind<ITextPrinter>().FromInstance(printer);
        Container.Bind<DialogueRepository>().AsSingle();
        Container.Bind<DialogueManager>().AsSingle().NonLazy();
    }
}
