/// <summary>
/// Singly linked list of lines; phraseIndex holds the text itself.
/// </summary>
public class DialogueNode
{
    /// <summary>
    /// Holds printed text, not an index.
    /// </summary>
    public string phraseIndex;

    public DialogueNode nextNode;
}
