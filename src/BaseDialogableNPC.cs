/*
 * Forwards Talk to the DialogueManager singleton, passing this NPC's DialogueData, whose
 * DialogueKey selects the character's dialogue file.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

[RequireComponent(typeof(DialogueData))]
public class BaseDialogableNPC : MonoBehaviour, IDialogable
{
    [SerializeField] private DialogueData dialogueData;

    public UniTask Talk(string key, CancellationTokenSource cts)
    {
        return DialogueManager.Instance.StartDialogue(dialogueData, key, cts);
    }
}
