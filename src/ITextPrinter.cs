/*
 * Contract for printing text awaitably, cancellable through a token source.
 */
using Cysharp.Threading.Tasks;
using System.Threading;

public interface ITextPrinter
{
    UniTask Print(string text, CancellationTokenSource cts);
}
