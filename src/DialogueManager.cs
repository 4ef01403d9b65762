/*
 * Plays dialogues through the injected ITextPrinter. The overloads chain: DialogueData supplies
 * the character key, the repository turns the character and dialogue keys into a linked list of
 * nodes, and that list is printed one awaited Print per node. The constructor stores itself in the
 * static Instance, so the most recently constructed manager is the one returned.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;
using Zenject;

public class DialogueManager
{
    private static DialogueManager _instance;

    public static DialogueManager Instance => _instance;

    private ITextPrinter _textPrinter;

    private DialogueRepository _dialogueRepository;


    [Inject]
    private DialogueManager(ITextPrinter textPrinter, DialogueRepository dialogueRepository)
    {
        _instance = this;

        _textPrinter = textPrinter;
        _dialogueRepository = dialogueRepository;
    }

    public async UniTask StartDialogue(DialogueNode dialogue, CancellationTokenSource cts)
    {
        var currenttNode = dialogue;

        while(currenttNode != null)
        {
            await _textPrinter.Print(currenttNode.phrase, cts);
            currenttNode = currenttNode.nextNode;
        }
    }

    public async UniTask StartDialogue(string character, string dialogueKey, CancellationTokenSource cts)
    {
        var dialogue = await _dialogueRepository.GetDialogue(character, dialogueKey);

        // Null means the repository failed to load or find the dialogue; nothing is printed.
        if (dialogue != null)
        {
            await StartDialogue(dialogue, cts);
        }
    }

    public async UniTask StartDialogue(DialogueData data, string dialogueKey, CancellationTokenSource cts)
    {
        if (data != null)
        {
            await StartDialogue(data.DialogueKey, dialogueKey, cts);
        }
    }
}
