/*
 * Contract for playing a keyed dialogue line, cancellable through a token source.
 */
using Cysharp.Threading.Tasks;
using System.Threading;

public interface IDialogable
{
    UniTask Talk(string key, CancellationTokenSource cts);
}
