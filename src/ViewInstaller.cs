/*
 * Registers view services with Zenject. MonitorsController comes from a component already in the
 * scene hierarchy. DoorCloserAnimatior and ItemGetAnimator are single instances built with the
 * serialized scene references passed as constructor arguments.
 */
using Zenject;
using UnityEngine;

public class ViewInstaller : MonoInstaller
{
    [SerializeField]
    private DoorCloserAnimations[] doorCloserAnimations;
    [SerializeField]
    private Vector3 puchRotation;
    [SerializeField]
    private Transform cam;
    [SerializeField]
    private Transform itemShowTarget;
    [SerializeField]
    private ItemGetConfig config;

    public override void InstallBindings()
    {
        Container.Bind<MonitorsController>().FromComponentInHierarchy().AsSingle();
        Container.Bind<DoorCloserAnimatior>().AsSingle().WithArguments(doorCloserAnimations, puchRotation, cam);
        Container.Bind<ItemGetAnimator>().AsSingle().WithArguments(config, cam, itemShowTarget);
    }
}
