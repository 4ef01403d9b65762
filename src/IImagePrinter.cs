/*
 * Contract for awaitably showing an image by sprite key, cancellable.
 */
using Cysharp.Threading.Tasks;
using System.Threading;

public interface IImagePrinter
{
    UniTask ShowImage(string spriteKey, CancellationTokenSource cts);
}
