/*
 * Lists the holder layouts, Line or Circle; the type is marked serializable.
 */
namespace CardGame.Visual
{
    [System.Serializable]
    public enum HolderType
    {
        Line,
        Circle
    }
}
