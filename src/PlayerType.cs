/// <summary>
/// Marks a player as the current one or the defending one.
/// </summary>
public enum PlayerType
{
    Current,
    Deffence,
}
