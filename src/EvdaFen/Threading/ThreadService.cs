/*
 * Runs background work on one shared SmartThreadPool that is created on first use, and keeps the
 * results of queued work so it can all be cancelled at once. The pool takes the current MinThreads
 * and MaxThreads values when it is built. Setting either property afterwards also pushes the value
 * to the pool, creating the pool first if needed. SetMainThread must run on the main thread before
 * IsMainThread is read.
 */
using UnityEngine;
using System;
using Amib.Threading;
using System.Threading; 
using System.Collections.Generic; 

namespace EvdaFen.Threading
{
    public class ThreadService
    {
        private static object threadPoolLock = new object();
        private static SmartThreadPool _smartThreadPool = null;
        private static int minThreads = 1;
        private static int maxThreads = 8;
        private static List<IWorkItemResult> WorkItems = new List<IWorkItemResult>();
        private static Thread _mainThread = null;

        public static int MinThreads
        {
            get { return minThreads; }
            set 
            {
                minThreads = value;
                // Reading SmartThreadPool here builds the pool if it does not exist yet, so the
                // new value is used at creation and then applied once more.
                SmartThreadPool.MinThreads = value;
            }
        }

        public static int MaxThreads
        {
            get { return maxThreads; }
            set 
            {
                maxThreads = value;
                SmartThreadPool.MaxThreads = value;
            }
        }

        public static SmartThreadPool SmartThreadPool
        {
            get
            {
                // Double-checked lock: once the pool exists, reads skip the lock, and the inner
                // check ensures only one racing thread builds it.
                if (_smartThreadPool == null)
                {
                    lock (threadPoolLock)
                    {
                        if (_smartThreadPool == null)
                        {
                            STPStartInfo stpStartInfo = new STPStartInfo();
                            stpStartInfo.IdleTimeout = 10000; // 10 seconds
                            stpStartInfo.MaxWorkerThreads = MaxThreads;
                            stpStartInfo.MinWorkerThreads = MinThreads;
                            stpStartInfo.ThreadPriority = System.Threading.ThreadPriority.Lowest;

                            _smartThreadPool = new SmartThreadPool(stpStartInfo);
                            // Exceptions the pool reports go to Unity's log instead of being lost
                            // on worker threads.
                            _smartThreadPool.ExceptionDelegate += Debug.LogException;
                        }
                    }
                }
                return _smartThreadPool;
            }
        }

        public static int ThreadCount
        {
            get
            {
                return SmartThreadPool.InUseThreads;
            }
        }

        public static IWorkItemResult StartThread(string threadName, Action threadFunction, WorkItemPriority priority = WorkItemPriority.Lowest)
        {
            // Returns at once; the caller can use the returned result to wait on or cancel the
            // work.
            IWorkItemResult work = SmartThreadPool.QueueWorkItem(threadFunction, priority);
            TrackWorkItem(work);
            return work;
        }

        private static void TrackWorkItem(IWorkItemResult work)
        {
            lock (WorkItems)
            {
                // Finished or cancelled entries are dropped on each add, so with 3 tracked items
                // of which 2 are done, the list holds 2 after this call.
                WorkItems.RemoveAll(w => w.IsCompleted || w.IsCanceled);
                WorkItems.Add(work);
            }
        }

        public static IWorkItemResult<T> StartThread<T>(string threadName, Func<T> threadFunction, WorkItemPriority priority = WorkItemPriority.Lowest)
        {
            IWorkItemResult<T> work = SmartThreadPool.QueueWorkItem(threadFunction, priority);
            TrackWorkItem(work);
            return work;
        }


        public static void SetMainThread()
        {
            _mainThread = Thread.CurrentThread;
            try
            {
                // A thread's name can be set only once, so a repeat call would throw here; that
                // exception is ignored.
                _mainThread.Name = "MainThread";
            }catch(Exception){}
        }

        public static bool IsMainThread
        {
            get
            {
                if (_mainThread != null)
                    return _mainThread.Equals(Thread.CurrentThread);

                // Thrown until SetMainThread has recorded a thread.
                throw new Exception("Please call SetMainThread before using!!!");
            }
        }

        public static void CancelAllWork()
        {
            Debug.Log("Cancel All work items");
            lock (WorkItems)
            {
                // Entries stay in the list after being cancelled and are pruned on the next add.
                for (int i = 0; i < WorkItems.Count; i++)
                {
                    WorkItems[i].Cancel();
                }
            }
        }

    }
}
