// Host stand-in (a platform head, headless): the single UI thread, its SynchronizationContext and the "settled" test the console waits for.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Inspection.Management.Host
{
    /// <summary>
    /// One dedicated thread runs everything of the app: Device.BeginInvokeOnMainThread, timers, awaits that
    /// resume on the UI context, and the console's commands. Work posted from any thread waits in a queue.
    /// The context also counts the app's running async-void methods (commands, event handlers), so the console
    /// can tell when the work a command started is over.
    /// </summary>
    public sealed class UiThread
    {
        private readonly object _gate = new object();
        private readonly Queue<(SendOrPostCallback Callback, object State)> _queue = new Queue<(SendOrPostCallback, object)>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private long _lastActivity;
        private int _operations;
        private bool _woken;

        public UiThread()
        {
            Context = new UiSynchronizationContext(this);
        }

        public Thread Thread { get; private set; }

        public SynchronizationContext Context { get; }

        /// <summary>Async-void methods started on the UI context and not finished yet.</summary>
        public int Operations => Volatile.Read(ref _operations);

        /// <summary>Milliseconds since work was last posted or run.</summary>
        public long QuietMilliseconds => _clock.ElapsedMilliseconds - Interlocked.Read(ref _lastActivity);

        public bool IsCurrent => Thread.CurrentThread == Thread;

        /// <summary>Reports an exception that escaped posted work (an async void's, a timer's): the app goes on, as a platform's handler would let it.</summary>
        public Action<Exception> UnhandledException { get; set; }

        /// <summary>Starts the thread and runs <paramref name="body"/> on it with the UI context current.</summary>
        public void Start(Action body)
        {
            Thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(Context);
                body();
            }, 64 * 1024 * 1024)
            {
                Name = "UI",
                IsBackground = false,
            };
            Thread.Start();
        }

        public void Post(SendOrPostCallback callback, object state)
        {
            lock (_gate)
            {
                _queue.Enqueue((callback, state));
                Touch();
                Monitor.PulseAll(_gate);
            }
        }

        public void Post(Action action) => Post(_ => action(), null);

        /// <summary>Wakes the UI thread if it waits for work (a line arrived, an operation ended).</summary>
        public void Wake()
        {
            lock (_gate)
            {
                _woken = true;
                Monitor.PulseAll(_gate);
            }
        }

        /// <summary>Runs everything queued now (and what that queues in turn). On the UI thread only.</summary>
        public bool RunPending()
        {
            var ran = false;
            while (true)
            {
                (SendOrPostCallback Callback, object State) item;
                lock (_gate)
                {
                    if (_queue.Count == 0)
                        return ran;
                    item = _queue.Dequeue();
                }
                ran = true;
                Touch();
                try
                {
                    item.Callback(item.State);
                }
                catch (Exception e)
                {
                    if (UnhandledException != null)
                        UnhandledException(e);
                    else
                        Console.Error.WriteLine(e);
                }
                Touch();
            }
        }

        public bool HasPending
        {
            get
            {
                lock (_gate)
                    return _queue.Count > 0;
            }
        }

        /// <summary>Waits (on the UI thread) until work is posted, something wakes it, or the time is up.</summary>
        public void WaitForWork(int milliseconds)
        {
            lock (_gate)
            {
                if (_queue.Count == 0 && !_woken && milliseconds > 0)
                    Monitor.Wait(_gate, milliseconds);
                _woken = false;
            }
        }

        internal void OperationStarted()
        {
            Interlocked.Increment(ref _operations);
            Touch();
        }

        internal void OperationCompleted()
        {
            Interlocked.Decrement(ref _operations);
            Touch();
            Wake();
        }

        /// <summary>Counts as activity now (a command just ran), so the quiet time starts over.</summary>
        public void MarkActivity() => Touch();

        private void Touch() => Interlocked.Exchange(ref _lastActivity, _clock.ElapsedMilliseconds);

        /// <summary>The UI thread's SynchronizationContext: posts to the queue, sends inline on the UI thread.</summary>
        private sealed class UiSynchronizationContext : SynchronizationContext
        {
            private readonly UiThread _owner;

            public UiSynchronizationContext(UiThread owner)
            {
                _owner = owner;
            }

            public override void Post(SendOrPostCallback d, object state) => _owner.Post(d, state);

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_owner.IsCurrent)
                {
                    d(state);
                    return;
                }
                Exception failure = null;
                using (var done = new ManualResetEventSlim())
                {
                    _owner.Post(_ =>
                    {
                        try
                        {
                            d(state);
                        }
                        catch (Exception e)
                        {
                            failure = e;
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, null);
                    done.Wait();
                }
                if (failure != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
            }

            public override void OperationStarted() => _owner.OperationStarted();

            public override void OperationCompleted() => _owner.OperationCompleted();

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
