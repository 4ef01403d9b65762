using System.Collections.Generic;
using CardGame.Cards;
using CardGame.Core;

/// <summary>
/// With the Kindom upgrade, when the player attacks with three or more cards of one value, each of
/// them is raised once by CardKindomDecorator.
/// </summary>
public class DoCardsKindomService : IDoCardsKindomService
{
    private GameData _data;
    private GameUpgradesData _upgrades;

    public DoCardsKindomService(GameData data, GameUpgradesData upgrades)
    {
        _data = data;
        _upgrades = upgrades;
    }

    public void TryCompleteKindom()
    {
        if (!_upgrades.IsContainsUpgrade<Kindom>() || _data.CurrentPlayer != _data.P1)
            return;

        IReadOnlyList<ICard> cards = _data.table.Cards;
        Dictionary<int, int> counts = new Dictionary<int, int>();
        foreach (var card in cards)
        {
            if (card != null)
                counts[card.ValueWithoutConcreteDecorator] = counts.GetValueOrDefault(card.ValueWithoutConcreteDecorator) + 1;
        }

        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] != null && counts[cards[i].ValueWithoutConcreteDecorator] >= 3 && !(cards[i] is CardKindomDecorator))
                _data.table.ResetCard(i, new CardKindomDecorator(cards[i]));
        }
    }
}
