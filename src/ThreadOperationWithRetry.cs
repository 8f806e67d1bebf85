/*
 * Runs an operation on a thread-pool thread as soon as the object is built and retries failures
 * with doubling delays. The caller polls IsDone and then reads Result, which holds either the
 * success or the last failure.
 */
using System;
using System.Diagnostics;
using System.Threading;

using UnityEngine;
using Debug = UnityEngine.Debug;

internal class ThreadOperationWithRetry<T>
{
    public ThreadOperationWithRetry(Func<OperationResult> func, int maxRetries, TimeSpan firstRetryTimeout)
    {
        ThreadPool.QueueUserWorkItem(s =>
        {
            int retryCount = 0;

            while (true)
            {
                Stopwatch sw = Stopwatch.StartNew();
                OperationResult result = func();
                sw.Stop();
                Debug.Log("NTP, thread func duration: " + sw.Elapsed);

                if (result.IsSuccess)
                {
                    this.Result = result;
                    break;
                }

                // func runs at most maxRetries + 1 times; for example, maxRetries 3 gives one call
                // plus three retries.
                if (retryCount >= maxRetries)
                {
                    Debug.Log("NTP, max retries reached");

                    this.Result = result;
                    break;
                }

                TimeSpan delay = GetExponentialDelay(firstRetryTimeout, retryCount);
                retryCount++;

                Debug.Log($"NTP, retry #{retryCount}, delay {delay}");

                Thread.Sleep(delay);
            }

            // Written after Result, and because the field is volatile, a reader that sees IsDone
            // as true also sees the stored Result.
            this.isDone = true;
        });
    }

    private volatile bool isDone;

    /// <summary>
    /// The delay is firstRetryDelay times 2^retryCount: with 500 ms, the waits are 500 ms, 1 s, 2 s
    /// and so on.
    /// </summary>
    private TimeSpan GetExponentialDelay(TimeSpan firstRetryDelay, int retryCount)
    {
        TimeSpan delay = TimeSpan.FromTicks((long)(firstRetryDelay.Ticks * Math.Pow(2, retryCount)));

        return delay;
    }

    public bool IsDone
    {
        get { return isDone; }
    }

    public OperationResult Result
    {
        get;
        private set;
    }


    public struct OperationResult
    {
        public bool IsSuccess
        {
            get;
            set;
        }

        public T Result
        {
            get;
            set;
        }
    }
}
