/*
 * Tutorial floor that runs a fixed first match against the Base AI type. Visiting it loads the
 * enemy prefab as an Addressables asset. When loading completes, it instantiates a copy and wires
 * the copy's shoot animator and Animator into the PlayerEnemy and the AI loader. It then waits,
 * plays the opening dialogue, triggers the start animation and starts the game with 3 and 2 as the
 * point arguments. The load handle is kept so ExitFloor can release the asset after destroying the
 * enemy object, disposing the AI and stopping the game.
 */
using System;
using System.Threading;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;

[CreateAssetMenu(fileName = "TutorialFloor", menuName = "Floors/TutorialFloor")]
public class TutorialFloor : Floor
{
    [SerializeField] string enemyKey;
    [SerializeField] private float timeToStartGame = 5f;

    /// <summary>
    /// Kept from the completed load so ExitFloor can release the prefab asset.
    /// </summary>
    private AsyncOperationHandle<GameObject> gameOperationHandle;

    public override void VisitFloor()
    {
        Addressables.LoadAssetAsync<GameObject>(enemyKey).Completed += OnDataLoaded;
    }

    private void OnDataLoaded(AsyncOperationHandle<GameObject> handle)
    {
        gameOperationHandle = handle;
        WaitStartGame(handle.Result).Forget();
    }

    /// <summary>
    /// Hashed once and shared by every instance, so SetTrigger avoids hashing a string on each
    /// call.
    /// </summary>
    static int startGame = Animator.StringToHash("StartGame");

    public async UniTaskVoid WaitStartGame(GameObject enemy)
    {
        GameController controller = G.GetServise<GameController>();
        var aiLoader = G.GetServise<EnemyAILoader>();
        var player1 = G.GetServise<Player>();
        var player2 = G.GetServise<PlayerEnemy>();
        // The prefab is loaded as an asset and copied with GameObject.Instantiate, so the copy is
        // not an Addressables instance and is destroyed directly on exit.
        var anim = GameObject.Instantiate(enemy).GetComponent<Animator>();
        var shootAnimator = anim.GetComponent<AbstractShootAnimator>();
        Debug.Log(shootAnimator);
        player2.LoadShootAnimator(shootAnimator);
        Debug.Log(player2.Animator);
        aiLoader.Create(controller.GameData, player2, anim, G.GetServise<ICheckCardBeatService>(), EnemyAIType.Base);
        aiLoader.Initialize();
        await UniTask.WaitForSeconds(timeToStartGame);

        await DialogableNPCUtills.TryDialogueWithNPC(anim.gameObject, DialogueActions.OnShow, G.GetServise<CancellationTokenSource>());


        anim.SetTrigger(startGame);
        controller.StartGame(new Player[] { player1, player2 }, 3, 2);
    }

    public override void ExitFloor()
    {
        // The class keeps no reference to the spawned copy; it is reached through PlayerEnemy's
        // Animator.
        GameObject.Destroy(G.GetServise<PlayerEnemy>().Animator.gameObject);
        Addressables.Release(gameOperationHandle);
        G.GetServise<EnemyAILoader>().Dispose();
        G.GetServise<GameController>().StopGame();
        OnFloorEnd?.Invoke();
    }
}
