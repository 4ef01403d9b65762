// Stand-in for UniRx: Subject, CompositeDisposable, StartWith and Subscribe come from System.Reactive;
// this adds AddTo and the namespaces src/ names.
using System;
using System.Reactive.Disposables;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }
}

namespace UniRx.Triggers
{
    internal static class Namespace { }
}
