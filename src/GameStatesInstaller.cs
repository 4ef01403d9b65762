/*
 * Zenject installer for the card game's state layer. It binds the visual controllers for each side
 * in a dictionary keyed by two player labels, one CancellationTokenSource, the card transform
 * config and the scene's DispancerController. It then registers a factory for each game state
 * class. The float or Transform type argument in a factory binding is the parameter the caller
 * passes to Create for that state, and states bound without one are created with no arguments.
 */
using System.Collections.Generic;
using System.Threading;
using CardGame.Cards.World;
using UnityEngine;
using Zenject;

public class GameStatesInstaller : MonoInstaller
{
    [SerializeField]
    private CardTransformConfig config;
    [SerializeField]
    private ItemVisualController[] playerManipulator;
    [SerializeField]
    private ItemVisualController[] enemyManipulator;

    public override void InstallBindings()
    {
        // The keys are literal Russian labels for player 1 and player 2, so lookups elsewhere must
        // use exactly the same strings.
        Dictionary<string, ItemVisualController[]> manipulator = new Dictionary<string, ItemVisualController[]>();
        manipulator["Игрок 1"] = playerManipulator;
        manipulator["Игрок 2"] = enemyManipulator;

        // A single CancellationTokenSource is shared by every consumer, so cancelling it affects
        // all of them.
        Container.Bind<CancellationTokenSource>().AsSingle();
        Container.Bind<Dictionary<string, ItemVisualController[]>>().FromInstance(manipulator);
        Container.Bind<CardTransformConfig>().FromInstance(config).AsSingle();
        // FromComponentInHierarchy looks for a DispancerController that already exists in the
        // scene; resolving fails if there is none.
        Container.Bind<DispancerController>().FromComponentInHierarchy().AsSingle();
        
        // AsSingle gives one factory per state type, and NonLazy creates it when the container is
        // built instead of on first request.
        Container.BindFactory<float, CardGame.States.StartGameState, CardGame.States.StartGameState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<float, CardGame.States.StartRoundState, CardGame.States.StartRoundState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<CardGame.States.CardGetState, CardGame.States.CardGetState.Factory>().AsSingle().NonLazy();
        // The walk and add-card states receive a Transform at creation, not a float.
        Container.BindFactory<Transform, CardGame.States.PlayerWalkState, CardGame.States.PlayerWalkState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<Transform, CardGame.States.PlayerAddCardState, CardGame.States.PlayerAddCardState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<float, CardGame.States.ClearCardOnTableState, CardGame.States.ClearCardOnTableState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<CardGame.States.PlayerDeffenceState, CardGame.States.PlayerDeffenceState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<float, CardGame.States.UseEffectState, CardGame.States.UseEffectState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<CardGame.States.KillYourselfState, CardGame.States.KillYourselfState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<CardGame.States.ChooseWhoNeedDeadState, CardGame.States.ChooseWhoNeedDeadState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<CardGame.States.DestroyCard, CardGame.States.DestroyCard.Factory>().AsSingle().NonLazy();
        Container.BindFactory<CardGame.States.GetAbillityToCardState, CardGame.States.GetAbillityToCardState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<CardGame.States.AddItemState, CardGame.States.AddItemState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<CardGame.States.ResetTrump, CardGame.States.ResetTrump.Factory>().AsSingle().NonLazy();
        Container.BindFactory<float, CardGame.States.EndGameState, CardGame.States.EndGameState.Factory>().AsSingle().NonLazy();
        Container.BindFactory<float, CardGame.States.GetItemsState, CardGame.States.GetItemsState.Factory>().AsSingle().NonLazy();
    }
}
