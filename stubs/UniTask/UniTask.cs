// Stand-in for UniTask (Cysharp.Threading.Tasks): awaitable tasks whose waits complete on the
// engine's player loop; cancellation throws OperationCanceledException.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Update,
        LastPostLateUpdate
    }

    internal static class PlayerLoopHelper
    {
        private static readonly Dictionary<PlayerLoopTiming, List<Func<bool>>> loops = new Dictionary<PlayerLoopTiming, List<Func<bool>>>
        {
            [PlayerLoopTiming.Update] = new List<Func<bool>>(),
            [PlayerLoopTiming.LastPostLateUpdate] = new List<Func<bool>>()
        };

        public static void Add(PlayerLoopTiming timing, Func<bool> moveNext) => loops[timing].Add(moveNext);

        /// <summary>Runs each waiting item once; an item returning false is done.</summary>
        public static void Run(PlayerLoopTiming timing)
        {
            var list = loops[timing];
            var items = list.ToArray();
            list.Clear();
            var keep = new List<Func<bool>>();
            foreach (var item in items)
            {
                if (item())
                    keep.Add(item);
            }
            list.InsertRange(0, keep);
        }

        public static void Clear()
        {
            foreach (var list in loops.Values)
                list.Clear();
        }
    }

    internal sealed class Promise
    {
        private Action _continuation;
        public bool done;
        public Exception error;
        public object result;

        public void OnCompleted(Action continuation)
        {
            if (done)
                continuation();
            else
                _continuation += continuation;
        }

        public void SetResult(object value)
        {
            if (done)
                return;
            result = value;
            done = true;
            Fire();
        }

        public void SetException(Exception exception)
        {
            if (done)
                return;
            error = exception;
            done = true;
            Fire();
        }

        private void Fire()
        {
            var continuation = _continuation;
            _continuation = null;
            continuation?.Invoke();
        }

        public object GetResult()
        {
            if (!done)
                throw new InvalidOperationException("UniTask is not completed.");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>Faults nobody awaits are reported, as UniTask's scheduler does; cancellation is not.</summary>
        public void Forget() => OnCompleted(() =>
        {
            if (error != null && !(error is OperationCanceledException))
                Debug.LogException(error);
        });
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        internal readonly Promise promise;

        internal UniTask(Promise promise) { this.promise = promise; }

        public Awaiter GetAwaiter() => new Awaiter(promise);

        public void Forget() => promise?.Forget();

        public static UniTask WaitForSeconds(float duration, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default, bool cancelImmediately = false)
        {
            double end = EngineLoop.time + duration;
            return Wait(() => EngineLoop.time + 1e-6 >= end, delayTiming, cancellationToken);
        }

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default, bool cancelImmediately = false) => Wait(predicate, timing, cancellationToken);

        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default, bool cancelImmediately = false) => Wait(() => !predicate(), timing, cancellationToken);

        public static UniTask WaitForEndOfFrame(CancellationToken cancellationToken = default) =>
            Wait(() => true, PlayerLoopTiming.LastPostLateUpdate, cancellationToken);

        private static UniTask Wait(Func<bool> finished, PlayerLoopTiming timing, CancellationToken token)
        {
            var promise = new Promise();
            if (token.IsCancellationRequested)
            {
                promise.SetException(new OperationCanceledException(token));
                return new UniTask(promise);
            }
            PlayerLoopHelper.Add(timing, () =>
            {
                if (token.IsCancellationRequested)
                {
                    promise.SetException(new OperationCanceledException(token));
                    return false;
                }
                try
                {
                    if (!finished())
                        return true;
                    promise.SetResult(null);
                }
                catch (Exception e)
                {
                    promise.SetException(e);
                }
                return false;
            });
            return new UniTask(promise);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly Promise _promise;

            internal Awaiter(Promise promise) { _promise = promise; }

            public bool IsCompleted => _promise == null || _promise.done;

            public void GetResult() => _promise?.GetResult();

            public void OnCompleted(Action continuation)
            {
                if (_promise == null)
                    continuation();
                else
                    _promise.OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Promise promise;

        internal UniTask(Promise promise) { this.promise = promise; }

        public Awaiter GetAwaiter() => new Awaiter(promise);

        public void Forget() => promise?.Forget();

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly Promise _promise;

            internal Awaiter(Promise promise) { _promise = promise; }

            public bool IsCompleted => _promise.done;

            public T GetResult() => (T)_promise.GetResult();

            public void OnCompleted(Action continuation) => _promise.OnCompleted(continuation);

            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }

    internal static class ExternalAwait
    {
        /// <summary>
        /// A continuation of an awaited Task (not a UniTask) comes back through the main thread's
        /// context; the frame loop waits for it, so the frame it resumes in does not depend on the clock. One that
        /// comes back after a Reset belongs to a world that is gone and is dropped.
        /// </summary>
        public static Action Track<TAwaiter>(Action continuation)
        {
            var declaring = typeof(TAwaiter).DeclaringType;
            if (declaring == typeof(UniTask) || (declaring != null && declaring.IsGenericType && declaring.GetGenericTypeDefinition() == typeof(UniTask<>)))
                return continuation;
            int world = EngineLoop.world;
            EngineLoop.externalWaits++;
            return () =>
            {
                if (world != EngineLoop.world)
                    return;
                EngineLoop.externalWaits--;
                continuation();
            };
        }
    }

    /// <summary>Runs a suspended state machine from its boxed copy.</summary>
    internal sealed class StateMachineBox<TStateMachine> where TStateMachine : IAsyncStateMachine
    {
        private TStateMachine _stateMachine;

        /// <summary>
        /// The builder's field is set before the state machine, which holds the builder, is copied
        /// into the box, so the copy that runs on knows it is boxed.
        /// </summary>
        public static Action Box(ref TStateMachine stateMachine, ref Action moveNext)
        {
            if (moveNext == null)
            {
                var box = new StateMachineBox<TStateMachine>();
                moveNext = box.MoveNext;
                box._stateMachine = stateMachine;
            }
            return moveNext;
        }

        private void MoveNext() => _stateMachine.MoveNext();
    }

    public struct AsyncUniTaskMethodBuilder
    {
        private Promise _promise;
        private Action _moveNext;

        public static AsyncUniTaskMethodBuilder Create() => default;

        public UniTask Task => new UniTask(_promise ??= new Promise());

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult() => (_promise ??= new Promise()).SetResult(null);

        public void SetException(Exception exception) => (_promise ??= new Promise()).SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            awaiter.OnCompleted(ExternalAwait.Track<TAwaiter>(MoveNext(ref stateMachine)));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            awaiter.UnsafeOnCompleted(ExternalAwait.Track<TAwaiter>(MoveNext(ref stateMachine)));

        private Action MoveNext<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            _promise ??= new Promise();
            return StateMachineBox<TStateMachine>.Box(ref stateMachine, ref _moveNext);
        }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private Promise _promise;
        private Action _moveNext;

        public static AsyncUniTaskMethodBuilder<T> Create() => default;

        public UniTask<T> Task => new UniTask<T>(_promise ??= new Promise());

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult(T result) => (_promise ??= new Promise()).SetResult(result);

        public void SetException(Exception exception) => (_promise ??= new Promise()).SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            awaiter.OnCompleted(ExternalAwait.Track<TAwaiter>(MoveNext(ref stateMachine)));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            awaiter.UnsafeOnCompleted(ExternalAwait.Track<TAwaiter>(MoveNext(ref stateMachine)));

        private Action MoveNext<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            _promise ??= new Promise();
            return StateMachineBox<TStateMachine>.Box(ref stateMachine, ref _moveNext);
        }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        private Action _moveNext;

        public static AsyncUniTaskVoidMethodBuilder Create() => default;

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult() { }

        public void SetException(Exception exception)
        {
            if (!(exception is OperationCanceledException))
                Debug.LogException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            awaiter.OnCompleted(ExternalAwait.Track<TAwaiter>(MoveNext(ref stateMachine)));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            awaiter.UnsafeOnCompleted(ExternalAwait.Track<TAwaiter>(MoveNext(ref stateMachine)));

        private Action MoveNext<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine =>
            StateMachineBox<TStateMachine>.Box(ref stateMachine, ref _moveNext);
    }

    /// <summary>UniTask's bridge to Addressables operations.</summary>
    public static class AddressablesAsyncExtensions
    {
        public static UniTask<T> ToUniTask<T>(this AsyncOperationHandle<T> handle)
        {
            var promise = new Promise();
            handle.Completed += h =>
            {
                if (h.Status == AsyncOperationStatus.Succeeded)
                    promise.SetResult(h.Result);
                else
                    promise.SetException(h.OperationException);
            };
            return new UniTask<T>(promise);
        }

        public static UniTask<T>.Awaiter GetAwaiter<T>(this AsyncOperationHandle<T> handle) => handle.ToUniTask().GetAwaiter();
    }
}

namespace Cysharp.Threading.Tasks.Triggers
{
    internal static class Namespace { }
}
