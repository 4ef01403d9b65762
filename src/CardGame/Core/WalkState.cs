/*
 * Lists the turn phases; Wait comes first and is therefore the default value.
 */
namespace CardGame.Core
{
    public enum WalkState
    {
        Wait,
        Attack,
        Deffence,
        AddCard
    }
}
