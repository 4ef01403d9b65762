/*
 * Holds the character key that DialogueManager uses to choose this NPC's dialogue file.
 */
using UnityEngine;

public class DialogueData : MonoBehaviour
{
    [SerializeField] private string dialogueKey;

    [HideInInspector]
    public string DialogueKey
    {
        get { return dialogueKey; }
        set { dialogueKey = value; }
    }
}
