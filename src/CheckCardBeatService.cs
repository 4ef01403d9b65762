using CardGame.Cards;
using CardGame.Core;

/// <summary>
/// A defending card beats an attacking card of its own suit with a higher value, and any card of
/// another suit when it is a trump.
/// </summary>
public class CheckCardBeatService : ICheckCardBeatService
{
    private GameData _data;

    public CheckCardBeatService(GameData data)
    {
        _data = data;
    }

    public bool CanBeat(ICard defencer, ICard attacker)
    {
        if (defencer == null || attacker == null)
            return false;
        if (defencer.Suit == attacker.Suit)
            return defencer.Value > attacker.Value;
        return _data.Trump != null && defencer.Suit == _data.Trump.Suit;
    }
}
