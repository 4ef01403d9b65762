/*
 * Binds the scene animation controller, an ElevatorCycle built with the inspector floor list, and
 * an EnemyGameTable with its animator and open/close time; the container supplies the remaining
 * constructor arguments.
 */
using UnityEngine;
using Zenject;

public class ElevatorInstaller : MonoInstaller
{
    [SerializeField] private ElevatorAnimController animController;
    [SerializeField] private Floor[] floors;

    [Space]
    [SerializeField] private Animator tableAnimator;
    [SerializeField] private float openCloseDuration;

    public override void InstallBindings()
    {
        Container.Bind<ElevatorAnimController>().FromInstance(animController);
        Container.Bind<ElevatorCycle>().AsSingle().WithArguments(floors);
        Container.Bind<EnemyGameTable>().AsSingle().WithArguments(tableAnimator, openCloseDuration);
    }
}
