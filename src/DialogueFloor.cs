/*
 * Floor asset. Once visited, it waits timeOnFloor seconds and then calls ElevatorCycle.FloorEnded,
 * which starts the next transition. Leaving the floor raises OnFloorEnd.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

[CreateAssetMenu(fileName = "DialogueFloor", menuName = "Floors/DialogueFloor")]
public class DialogueFloor : Floor
{
    [SerializeField] private float timeOnFloor = 5;

    public override void VisitFloor()
    {
        Wait().Forget();
    }

    public async UniTaskVoid Wait()
    {
        await UniTask.WaitForSeconds(timeOnFloor);
        G.GetServise<ElevatorCycle>().FloorEnded().Forget();
    }

    public override void ExitFloor()
    {
        OnFloorEnd?.Invoke();
    }
}
