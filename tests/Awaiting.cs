/*
 * Runs engine steps until a UniTask finishes and returns or rethrows its outcome, or throws a
 * TimeoutException once the given number of seconds on Time.time has passed; Result wraps a valued
 * task so its value lands in a local.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Tests
{
    /// <summary>Runs frames until a game task completes, as the engine's loop would.</summary>
    public static class Awaiting
    {
        public static T Result<T>(UniTask<T> task, float timeout = 60)
        {
            T result = default;
            Complete(Wrap(), timeout);
            return result;

            async UniTask Wrap() => result = await task;
        }

        public static void Complete(UniTask task, float timeout = 60)
        {
            bool done = false;
            Exception error = null;
            // Watch records any exception instead of letting it escape, and it always sets done,
            // so the loop stops on failure as well as on success.
            Watch().Forget();
            float end = Time.time + timeout;
            while (!done && Time.time < end)
                EngineLoop.Step();
            if (error != null)
                throw error;
            if (!done)
                throw new TimeoutException("The task did not complete.");

            async UniTaskVoid Watch()
            {
                try
                {
                    await task;
                }
                catch (Exception e)
                {
                    error = e;
                }
                done = true;
            }
        }
    }
}
