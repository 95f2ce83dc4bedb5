using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace EvdaFen.Threading
{
	/// <summary>
	/// Runs work on the thread of the player loop. Any thread may queue an action or a routine;
	/// each Update runs the actions queued before it and steps the routines that are due. A routine
	/// waits a frame at each yield, the given time at a yielded ContinueAfterSeconds, and runs a
	/// yielded IEnumerator to its end before going on.
	/// </summary>
	public class UIThreadDispatcher : MonoBehaviour
	{
		/// <summary>
		/// One queued action or routine; RemoveTaskFromMainThread takes it out.
		/// </summary>
		public class TaskNode
		{
			internal Action Action;
			internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();
			internal float ResumeAt = float.MinValue;
		}

		private static readonly object instanceLock = new object();
		private static UIThreadDispatcher instance;

		private readonly object tasksLock = new object();
		private readonly List<TaskNode> tasks = new List<TaskNode>();
		private Thread mainThread;

		public static bool Instantiated
		{
			get { return instance != null; }
		}

		/// <summary>
		/// Made on first use, on an object kept across scene loads; the thread that makes it is
		/// the main thread.
		/// </summary>
		public static UIThreadDispatcher Instance
		{
			get
			{
				lock (instanceLock)
				{
					if (instance == null)
					{
						var go = new GameObject("UIThreadDispatcher");
						DontDestroyOnLoad(go);
						instance = go.AddComponent<UIThreadDispatcher>();
					}
					return instance;
				}
			}
		}

		private void Awake()
		{
			mainThread = Thread.CurrentThread;
		}

		private bool IsMainThread
		{
			get { return Thread.CurrentThread == mainThread; }
		}

		public TaskNode EnqueueOnMainThread(Action action)
		{
			return Add(new TaskNode { Action = action });
		}

		public TaskNode EnqueueOnMainThread(IEnumerator routine)
		{
			var node = new TaskNode();
			node.Routines.Push(routine);
			return Add(node);
		}

		public TaskNode EnqueueOnMainThread(IEnumerable routine)
		{
			return EnqueueOnMainThread(routine.GetEnumerator());
		}

		/// <summary>
		/// On the main thread the action runs at once; from any other thread it is queued.
		/// </summary>
		public void InvokeOrEnqueueOnMainThread(Action action)
		{
			if (IsMainThread)
				action();
			else
				EnqueueOnMainThread(action);
		}

		public void ExecuteOnMainThread(Action action)
		{
			InvokeOrEnqueueOnMainThread(action);
		}

		/// <summary>
		/// On the main thread the routine takes its first step at once; from any other thread
		/// all of it waits for Update.
		/// </summary>
		public TaskNode ExecuteOnMainThread(IEnumerator routine)
		{
			var node = EnqueueOnMainThread(routine);
			if (IsMainThread)
				Run(node);
			return node;
		}

		public void RemoveTaskFromMainThread(TaskNode node)
		{
			lock (tasksLock)
				tasks.Remove(node);
		}

		private TaskNode Add(TaskNode node)
		{
			lock (tasksLock)
				tasks.Add(node);
			return node;
		}

		private void Update()
		{
			TaskNode[] due;
			lock (tasksLock)
				due = tasks.ToArray();

			foreach (var node in due)
			{
				lock (tasksLock)
				{
					// Removed by an earlier task of this frame.
					if (!tasks.Contains(node))
						continue;
				}
				if (Time.realtimeSinceStartup >= node.ResumeAt)
					Run(node);
			}
		}

		/// <summary>
		/// Runs an action, or steps a routine to its next wait. A task that ends or throws is
		/// taken out; the exception is logged.
		/// </summary>
		private void Run(TaskNode node)
		{
			bool finished = true;
			try
			{
				if (node.Action != null)
					node.Action();
				else
					finished = Step(node);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			if (finished)
				RemoveTaskFromMainThread(node);
		}

		private static bool Step(TaskNode node)
		{
			while (node.Routines.Count > 0)
			{
				var routine = node.Routines.Peek();
				if (!routine.MoveNext())
				{
					node.Routines.Pop();
					continue;
				}

				var yielded = routine.Current;
				var nested = yielded as IEnumerator;
				if (nested != null)
				{
					node.Routines.Push(nested);
					continue;
				}

				var wait = yielded as ContinueAfterSeconds;
				node.ResumeAt = wait != null ? Time.realtimeSinceStartup + wait.Seconds : float.MinValue;
				return false;
			}
			return true;
		}
	}
}
