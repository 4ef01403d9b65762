/*
 * Binds two fixed instances: a card creator built from the inspector's effect assets and a
 * visualizer built from the card prefab. Also binds one container-made SceneCardsData shared by
 * all consumers.
 */
using CardGame.Cards;
using CardGame.Cards.World;
using UnityEngine;
using Zenject;

public class CardsInstaller : MonoInstaller
{
    [SerializeField] private CardEffectSO[] effects;
    [SerializeField] private CardView cardPrefab;

    public override void InstallBindings()
    {
        Container.Bind<ICardCreator>().To<CardCreator>().FromInstance(new CardCreator(effects));
        Container.Bind<ICardVisualizer>().To<CardVisualizer>().FromInstance(new CardVisualizer(cardPrefab));
        Container.Bind<SceneCardsData>().AsSingle();
    }
}
