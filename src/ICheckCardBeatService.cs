/*
 * Contract deciding whether a defending card can beat an attacking one.
 */
using CardGame.Cards;

public interface ICheckCardBeatService
{
    bool CanBeat(ICard defencer, ICard attacker);
}
