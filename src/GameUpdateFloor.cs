/*
 * Floor asset for a trader stop. Visiting it instantiates the trader through Addressables, sets
 * its dialogue key, waits and plays the opening dialogue. It then awaits the upgrader with
 * variationsCount and the trader animator, and tells the elevator cycle the floor ended. ExitFloor
 * releases the trader instance and raises OnFloorEnd.
 */
using System.Threading;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

[CreateAssetMenu(fileName = "GameUpdgradeFloor", menuName = "Floors/GameUpdgradeFloor")]
public class GameUpdateFloor : Floor
{
    [SerializeField] string enemyKey;
    [SerializeField] string dialogueKey;
    [SerializeField] private float timeToStartGame = 5f;
    [SerializeField] private int variationsCount = 1;

    private GameObject _enemy;
    public override void VisitFloor()
    {
        WaitStartGame().Forget();
    }

    public async UniTaskVoid WaitStartGame()
    {
        _enemy = await Addressables.InstantiateAsync(enemyKey);
        var anim = _enemy.GetComponent<GameTraderAnimator>();
        anim.GetComponent<DialogueData>().DialogueKey = dialogueKey;

        await UniTask.WaitForSeconds(timeToStartGame);
        await DialogableNPCUtills.TryDialogueWithNPC(anim.gameObject, DialogueActions.OnShow, G.GetServise<CancellationTokenSource>());
        
        await G.GetServise<GameUpgrader>().StartUpgrade(variationsCount, anim);
        G.GetServise<ElevatorCycle>().FloorEnded().Forget();
    }
    public override void ExitFloor()
    {
        // ReleaseInstance pairs with InstantiateAsync, destroying the trader and dropping its
        // Addressables reference.
        Addressables.ReleaseInstance(_enemy);
        OnFloorEnd?.Invoke();
    }
}
