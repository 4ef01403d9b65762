/*
 * Contract for item use with separate player and enemy paths, each covering using an item and then
 * choosing a card for it.
 */
using CardGame.Cards.World;


public interface IItemUseStrategy
{

    void UseItemPlayer(PlayShootAnimations Animations, ItemVisual item);

    void SelectCardPlayer(PlayShootAnimations Animations, CardView card, ItemVisual item);

    
    void UseItemEnemy(EnemyShootAnimator Animations, ItemVisual item);

    void SelectCardEnemy(EnemyShootAnimator Animations, CardView card, ItemVisual item);
} 
