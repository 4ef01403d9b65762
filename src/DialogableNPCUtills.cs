/*
 * Extension methods that let a component or GameObject start a dialogue when it carries an
 * IDialogable component; without one, the call completes and does nothing. The two overloads
 * differ only in the receiver type.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

public static class DialogableNPCUtills
{
    public static async UniTask TryDialogueWithNPC(this MonoBehaviour obj, string dialogueKey, CancellationTokenSource cts)
    {
        if (obj.TryGetComponent(out IDialogable dialogable))
        {
            await dialogable.Talk(dialogueKey, cts);
        }
    }

    public static async UniTask TryDialogueWithNPC(this GameObject obj, string dialogueKey, CancellationTokenSource cts)
    {
        if (obj.TryGetComponent(out IDialogable dialogable))
        {
            await dialogable.Talk(dialogueKey, cts);
        }
    }
}
