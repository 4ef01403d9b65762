/*
 * Returns at once without the upgrade. Otherwise it makes one random item per value held three or
 * more times, keeps those the player accepts and awaits a single animation for them.
 */
using System.Collections.Generic;
using System.Linq;
using CardGame.Core;
using Cysharp.Threading.Tasks;

/// <summary>
/// With the GetItemsWhenThree upgrade, every value the hand holds three or more times gives an item.
/// </summary>
public class DoWhenGetThreeCardsService : IDoWhenGetThreeCardsService
{
    private GameUpgradesData _upgrades;
    private IItemCreator _itemCreator;
    private ItemGetAnimator _itemGetAnimator;

    public DoWhenGetThreeCardsService(GameUpgradesData upgrades, IItemCreator itemCreator, ItemGetAnimator itemGetAnimator)
    {
        _upgrades = upgrades;
        _itemCreator = itemCreator;
        _itemGetAnimator = itemGetAnimator;
    }

    public async UniTask DoGetItems(Player pl)
    {
        if (!_upgrades.IsContainsUpgrade<GetItemsWhenThree>())
            return;

        List<Item> items = new List<Item>();
        // Nulls are skipped before grouping. A hand of 5, 5, 5, 5, 7 gives one group and one item,
        // and 3, 3, 3, 9, 9, 9 gives two.
        foreach (var group in pl.Cards.Where(x => x != null).GroupBy(x => x.Value).Where(x => x.Count() >= 3))
        {
            Item item = _itemCreator.CreateRandomItem();
            // An item the player can't load is made but dropped, and is left out of the animation.
            if (pl.TryLoadItem(item))
                items.Add(item);
        }

        if (items.Count > 0)
            await _itemGetAnimator.PlayAnimation(items.ToArray());
    }
}
