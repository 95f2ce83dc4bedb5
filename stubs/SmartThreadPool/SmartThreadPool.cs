// Stands in for SmartThreadPool (namespace Amib.Threading) as the game's modified copy has it:
// SmartThreadPool with the public ExceptionDelegate field, STPStartInfo, IWorkItemResult(<T>)
// and WorkItemPriority. Worker threads over System.Threading run the queued work for real.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Amib.Threading
{
    /// <summary>
    /// Queues work in four priority queues and runs it on background worker threads: the highest
    /// priority is taken first and cancelled items are skipped. A new worker starts while queued
    /// work outnumbers idle workers, up to the maximum, and a worker left idle past the timeout
    /// exits while the pool holds more than its minimum. Each item moves from queued to running to
    /// completed, which is what cancelling and waiting rely on.
    /// </summary>
    public enum WorkItemPriority { Lowest, Normal, AboveNormal, Highest }

    public class STPStartInfo
    {
        public int IdleTimeout { get; set; } = 60 * 1000;
        public int MinWorkerThreads { get; set; } = 0;
        public int MaxWorkerThreads { get; set; } = 25;
        public ThreadPriority ThreadPriority { get; set; } = ThreadPriority.Normal;
        public WorkItemPriority WorkItemPriority { get; set; } = WorkItemPriority.Normal;
    }

    public interface IWorkItemResult
    {
        bool IsCompleted { get; }
        bool IsCanceled { get; }
        bool Cancel();
    }

    public interface IWorkItemResult<TResult> : IWorkItemResult
    {
    }

    public class SmartThreadPool
    {
        public delegate void ExceptionHandlerDelegate(Exception e);

        /// <summary>Called with every exception a work item throws.</summary>
        public ExceptionHandlerDelegate ExceptionDelegate;

        [ThreadStatic] private static WorkItem _current;

        private readonly object _lock = new object();
        private readonly Queue<WorkItem>[] _queues = new Queue<WorkItem>[4];
        private readonly List<Thread> _threads = new List<Thread>();
        private readonly STPStartInfo _info;
        private int _inUse;
        private bool _shuttingDown;

        public SmartThreadPool(STPStartInfo stpStartInfo)
        {
            _info = new STPStartInfo
            {
                IdleTimeout = stpStartInfo.IdleTimeout,
                MinWorkerThreads = stpStartInfo.MinWorkerThreads,
                MaxWorkerThreads = Math.Max(1, stpStartInfo.MaxWorkerThreads),
                ThreadPriority = stpStartInfo.ThreadPriority,
                WorkItemPriority = stpStartInfo.WorkItemPriority,
            };
            for (int i = 0; i < _queues.Length; i++) _queues[i] = new Queue<WorkItem>();
        }

        /// <summary>True inside a work item that was cancelled while it ran.</summary>
        public static bool IsWorkItemCanceled
        {
            get { var w = _current; return w != null && w.IsCanceled; }
        }

        public STPStartInfo STPStartInfo { get { return _info; } }
        public int MinThreads { get { return _info.MinWorkerThreads; } set { lock (_lock) _info.MinWorkerThreads = value; } }
        public int MaxThreads { get { return _info.MaxWorkerThreads; } set { lock (_lock) { _info.MaxWorkerThreads = Math.Max(1, value); StartThreads(); } } }
        public int Concurrency { get { return MaxThreads; } }
        public int ActiveThreads { get { lock (_lock) return _threads.Count; } }
        public int InUseThreads { get { lock (_lock) return _inUse; } }
        public bool IsShuttingdown { get { return _shuttingDown; } }
        public int WorkItemsCount { get { lock (_lock) return Queued(); } }
        public bool IsIdle { get { lock (_lock) return _inUse == 0 && Queued() == 0; } }

        public ThreadPriority ThreadPoolPriority
        {
            get { return _info.ThreadPriority; }
            set
            {
                lock (_lock)
                {
                    _info.ThreadPriority = value;
                    foreach (var t in _threads) t.Priority = value;
                }
            }
        }

        public IWorkItemResult QueueWorkItem(Action action)
        {
            return QueueWorkItem(action, _info.WorkItemPriority);
        }

        public IWorkItemResult QueueWorkItem(Action action, WorkItemPriority priority)
        {
            return Enqueue(new WorkItem<object>(() => { action(); return null; }), priority);
        }

        public IWorkItemResult<TResult> QueueWorkItem<TResult>(Func<TResult> func, WorkItemPriority priority)
        {
            return (WorkItem<TResult>)Enqueue(new WorkItem<TResult>(func), priority);
        }

        /// <summary>Waits until every item has completed or was cancelled.</summary>
        public static bool WaitAll(IWorkItemResult[] workItemResults)
        {
            foreach (var r in workItemResults)
                if (r is WorkItem w) w.Done.Wait();
            return true;
        }

        /// <summary>Cancels every queued item and flags the running ones; the pool keeps working.</summary>
        public void Cancel()
        {
            List<WorkItem> items = new List<WorkItem>();
            lock (_lock)
            {
                foreach (var q in _queues) { items.AddRange(q); q.Clear(); }
                items.AddRange(_running);
            }
            foreach (var w in items) w.Cancel();
        }

        /// <summary>Stops the workers once their current item ends; queued items never run.</summary>
        public void Shutdown(bool forceAbort, int millisecondsTimeout)
        {
            Thread[] threads;
            List<WorkItem> dropped = new List<WorkItem>();
            lock (_lock)
            {
                _shuttingDown = true;
                foreach (var q in _queues) { dropped.AddRange(q); q.Clear(); }
                threads = _threads.ToArray();
                Monitor.PulseAll(_lock);
            }
            foreach (var w in dropped) w.Cancel();
            // forceAbort is ignored here, so a worker still running when the timeout ends is left
            // to finish, unlike SmartThreadPool, which aborts such threads when forceAbort is
            // true.
            var end = DateTime.UtcNow.AddMilliseconds(millisecondsTimeout);
            foreach (var t in threads)
            {
                if (t == Thread.CurrentThread) continue;
                var left = (int)Math.Max(0, (end - DateTime.UtcNow).TotalMilliseconds);
                t.Join(left);
            }
        }

        private readonly List<WorkItem> _running = new List<WorkItem>();

        private int Queued()
        {
            int n = 0;
            foreach (var q in _queues) n += q.Count;
            return n;
        }

        private WorkItem Enqueue(WorkItem item, WorkItemPriority priority)
        {
            lock (_lock)
            {
                if (_shuttingDown) throw new InvalidOperationException("SmartThreadPool is shutting down");
                _queues[(int)priority].Enqueue(item);
                StartThreads();
                Monitor.Pulse(_lock);
            }
            return item;
        }

        // Called under _lock: adds a worker while work waits and every worker is busy.
        private void StartThreads()
        {
            while (_threads.Count < _info.MaxWorkerThreads && Queued() > _threads.Count - _inUse)
            {
                var t = new Thread(Work) { IsBackground = true, Name = "STP worker" };
                t.Priority = _info.ThreadPriority;
                _threads.Add(t);
                t.Start();
            }
        }

        private void Work()
        {
            while (true)
            {
                WorkItem item = null;
                lock (_lock)
                {
                    while (!_shuttingDown && (item = Dequeue()) == null)
                    {
                        if (!Monitor.Wait(_lock, _info.IdleTimeout) && _threads.Count > _info.MinWorkerThreads && Queued() == 0)
                            break;
                    }
                    if (item == null)
                    {
                        _threads.Remove(Thread.CurrentThread);
                        return;
                    }
                    _inUse++;
                    _running.Add(item);
                }
                _current = item;
                item.Run(this);
                _current = null;
                lock (_lock) { _inUse--; _running.Remove(item); }
            }
        }

        private WorkItem Dequeue()
        {
            for (int p = _queues.Length - 1; p >= 0; p--)
                while (_queues[p].Count > 0)
                {
                    var w = _queues[p].Dequeue();
                    if (!w.IsCanceled) return w;
                }
            return null;
        }

        private abstract class WorkItem : IWorkItemResult
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim(false);
            private int _state; // 0 queued, 1 running, 2 completed
            private volatile bool _canceled;

            public bool IsCompleted { get { return Done.IsSet; } }
            public bool IsCanceled { get { return _canceled; } }

            public bool Cancel()
            {
                if (Volatile.Read(ref _state) == 2) return false;
                _canceled = true;
                // A queued item never runs, so it is finished now; a running one ends by itself.
                if (Interlocked.CompareExchange(ref _state, 2, 0) == 0) Done.Set();
                return true;
            }

            public void Run(SmartThreadPool pool)
            {
                if (Interlocked.CompareExchange(ref _state, 1, 0) != 0) return;
                try { Execute(); }
                catch (Exception e)
                {
                    var handler = pool.ExceptionDelegate;
                    if (handler != null) handler(e);
                }
                finally { Volatile.Write(ref _state, 2); Done.Set(); }
            }

            protected abstract void Execute();
        }

        private sealed class WorkItem<TResult> : WorkItem, IWorkItemResult<TResult>
        {
            private readonly Func<TResult> _func;
            public WorkItem(Func<TResult> func) { _func = func; }
            /// <summary>
            /// The function's return value is discarded, so the typed result in this stub carries
            /// no value, unlike SmartThreadPool, whose IWorkItemResult&lt;TResult&gt; exposes it as
            /// Result.
            /// </summary>
            protected override void Execute() { _func(); }
        }
    }
}
