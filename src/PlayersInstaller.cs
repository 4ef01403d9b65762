/*
 * Creates the player and the enemy once, from the scene's card parents and spawn points. Binds
 * them as fixed instances together with the player's shoot animator and the two card target
 * transforms.
 */
using CardGame.Core;
using UnityEngine;
using Zenject;

public class PlayersInstaller : MonoInstaller
{
    [SerializeField] private PlayShootAnimations playerShootAnimations;
    [SerializeField] private Transform playerCardParent;
    [SerializeField] private Transform playerCardSpawn;
    [SerializeField] private Transform enemyCardParent;
    [SerializeField] private Transform enemyCardSpawn;
    [SerializeField] private Transform player1CardTarget;
    [SerializeField] private Transform player2CardTarget;

    public override void InstallBindings()
    {
        // The names are the manipulator keys of GameStatesInstaller. The enemy's shoot animator comes
        // with the enemy each floor spawns.
        Container.Bind<Player>().FromInstance(new Player("Игрок 1", playerShootAnimations, playerCardParent, playerCardSpawn));
        Container.Bind<PlayerEnemy>().FromInstance(new PlayerEnemy("Игрок 2", null, enemyCardParent, enemyCardSpawn));
        Container.Bind<PlayShootAnimations>().FromInstance(playerShootAnimations);
        // The ids keep the two Transform bindings apart. A consumer asks for Player1CardTarget or
        // Player2CardTarget by id to get the right one.
        Container.Bind<Transform>().WithId("Player1CardTarget").FromInstance(player1CardTarget);
        Container.Bind<Transform>().WithId("Player2CardTarget").FromInstance(player2CardTarget);
    }
}
