/*
 * Demonstrates a producer/consumer hand-off guarded by one lock and Monitor signalling, started
 * from editor context menus. Producers run on a lazily built thread pool; each sleeps briefly,
 * then enqueues an action and pulses. A single dedicated consumer thread waits for items, drains
 * the whole queue on each wake-up, then sleeps to simulate work. Stopping enqueues a null sentinel
 * so that a waiting consumer wakes up and leaves its loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Amib.Threading;
using EvdaFen.Threading;
using UnityEngine;

public class ProducerConsumerTester : MonoBehaviour
{
    private object _queueLock = new object();
    private Queue<Action> _actions = new Queue<Action>();
    private SmartThreadPool _stp;

    private SmartThreadPool STP
    {
        get
        {
            // Built on first use with 1 to 4 lowest-priority workers that idle out after 10
            // seconds; exceptions from work items go to the Unity console.
            if (_stp == null)
            {
                STPStartInfo sp = new STPStartInfo();
                sp.IdleTimeout = 10000;
                sp.MaxWorkerThreads = 4;
                sp.MinWorkerThreads = 1;
                sp.ThreadPriority = System.Threading.ThreadPriority.Lowest;
                _stp = new SmartThreadPool(sp);
                _stp.ExceptionDelegate += Debug.LogException;
            }
            return _stp;
        }
    }
	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy () {
		if (_stp != null)
		{
			// Shuts the pool down with a 1000 ms timeout, but only if it was ever created.
			_stp.Shutdown(false, 1000);
			_stp = null;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

    private bool Exit;

    public void ConsumerThreadEntry()
    {
        while (!Exit)
        {
            bool stop = false;
            int count = 0;

            Debug.Log("Acquiring the lock");
            lock (_queueLock)
            {
                // Loops rather than waiting once, so a wake-up that finds the queue empty goes
                // back to waiting.
                while (_actions.Count == 0)
                {
                    Monitor.Wait(_queueLock);
                }
                // Records how many items this wake-up drains, counting a sentinel if one is
                // present.
                count = _actions.Count;
                while (_actions.Count > 0)
                {
                
                    var action = _actions.Dequeue();
                    // The null sentinel from StopConsumer ends the drain and then the thread;
                    // items queued after it stay in the queue.
                    if (action == null)
                    {
                        stop = true;
                        break;
                    }
                }
            }
            if (stop)
            {
                break;
            }
            Debug.Log("Doing work:" + count);
            System.Random r = new System.Random();
            Thread.Sleep(r.Next(5000));
        }
        Debug.Log("Observer thread exited!!");
    }

    [ContextMenu("Start Producers")]
    public void StartProducers()
    {
        for (int i = 0; i < 200; i++)
        {
            // Copies the loop index so each queued action logs its own value instead of the loop
            // variable shared by all lambdas.
            int local_i = i;
            STP.QueueWorkItem(() =>
            {
                // DoWork
                System.Random r = new System.Random();
                Thread.Sleep(r.Next(1000));
                // Lock once & Unlock once
                lock (_queueLock)
                {
                    _actions.Enqueue(()=>
                    {
                        Debug.Log("Task action:" + local_i);
                    });
                    Monitor.Pulse(_queueLock);
                }
            });
        }
    }

    [ContextMenu("Start Consumer")]
    public void StartConsumer()
    {
        Exit = false;
        var t = new Thread(ConsumerThreadEntry);
        t.Name = "Observer";
        t.Start();
        t.IsBackground = false;
    }


    [ContextMenu("Stop Consumer")]
    public void StopConsumer()
    {
        Exit = true;
        lock (_queueLock)
        {
            // Really important, without this, wait will stuck,
            _actions.Enqueue(null);
            Monitor.Pulse(_queueLock);
        }
    }
}
