/// <summary>
/// Singly linked list of lines.
/// </summary>
public class DialogueNode
{
    public string phrase;

    public DialogueNode nextNode;
}
