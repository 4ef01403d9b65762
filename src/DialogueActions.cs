/// <summary>
/// Dialogue keys that every NPC file can hold.
/// </summary>
public static class DialogueActions
{
    public const string OnShow = "OnShow";
}
