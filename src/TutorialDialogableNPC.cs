/*
 * Same dialogue call as the base NPC, with animation around it. The Talk trigger fires before the
 * dialogue and StopTalk only after every line has been printed and skipped.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

[RequireComponent(typeof(DialogueData), typeof(Animator))]
public class TutorialDialogableNPC : MonoBehaviour, IDialogable
{
    [SerializeField] private DialogueData dialogueData;
    [SerializeField] private Animator animator;

    private static int talk = Animator.StringToHash("Talk");
    private static int stopTalk = Animator.StringToHash("StopTalk");

    public async UniTask Talk(string key, CancellationTokenSource cts)
    {
        animator.SetTrigger(talk);
        await DialogueManager.Instance.StartDialogue(dialogueData, key, cts);
        animator.SetTrigger(stopTalk);
    }
}
