/*
 * Floor asset that stages a card match. Visiting it instantiates the enemy through Addressables,
 * sets its dialogue key, and hands its shoot animator and Animator to the shared PlayerEnemy and
 * the AI loader. It then waits, plays the opening dialogue and starts the game with the asset's
 * point values. ExitFloor releases the enemy, disposes the AI and stops the game before raising
 * OnFloorEnd.
 */
using System;
using System.Threading;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

[CreateAssetMenu(fileName = "GameFloor", menuName = "Floors/GameFloor")]
public class GameFloor : Floor
{
    [SerializeField] string enemyKey;
    [SerializeField] string dialogueKey;
    [SerializeField] EnemyAIType enemyType;
    [SerializeField] private float timeToStartGame = 5f;

    public int goalPoints;
    public int currentPoints;
    private GameObject _enemy;
    public override void VisitFloor()
    {
        // VisitFloor returns at once; the setup continues as an unawaited UniTaskVoid.
        WaitStartGame().Forget();
    }

    async UniTaskVoid WaitStartGame()
    {
        
        _enemy = await Addressables.InstantiateAsync(enemyKey);
        
        GameController controller = G.GetServise<GameController>();
        var aiLoader = G.GetServise<EnemyAILoader>();
        var player1 = G.GetServise<Player>();
        var player2 = G.GetServise<PlayerEnemy>();
        var anim = _enemy.GetComponent<Animator>();
        anim.GetComponent<DialogueData>().DialogueKey = dialogueKey;

        var shootAnimator = anim.GetComponent<AbstractShootAnimator>();
        Debug.Log(shootAnimator);
        player2.LoadShootAnimator(shootAnimator);
        Debug.Log(player2.Animator);
        aiLoader.Create(controller.GameData, player2, anim, G.GetServise<ICheckCardBeatService>(), enemyType);
        aiLoader.Initialize();
        
        // The delay runs after the AI is initialized, so the enemy is set up during the pause
        // before the dialogue.
        await UniTask.WaitForSeconds(timeToStartGame);
        await DialogableNPCUtills.TryDialogueWithNPC(anim.gameObject, DialogueActions.OnShow, G.GetServise<CancellationTokenSource>());
        // goalPoints and currentPoints are passed straight from the asset's fields.
        controller.StartGame( new Player[] { player1, player2 }, goalPoints, currentPoints);
    }
    public override void ExitFloor()
    {
        Addressables.Release(_enemy);
        G.GetServise<EnemyAILoader>().Dispose();
        G.GetServise<GameController>().StopGame();
        OnFloorEnd?.Invoke();
    }
}
