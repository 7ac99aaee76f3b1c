using UnityEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Syrinex {
	/// <summary>
	/// Work off and on the main thread. Init makes one pump object that outlives level loads; its
	/// Update runs the queued actions and the RunInUpdate entries on the main thread.
	/// </summary>
	public static class Threads
	{
		class Entry
		{
			public string name;
			public float ms;
			public double elapsed;
			public bool fresh = true;
			public Action update;
			public Action onComplete;
		}

		static ThreadsPump pump;
		static readonly ConcurrentQueue<KeyValuePair<int, Action>> queue = new ConcurrentQueue<KeyValuePair<int, Action>>();
		static readonly List<Entry> running = new List<Entry>();

		// Raised by KillAllThreads: work tagged with an older generation is dropped. A worker
		// thread keeps the generation it was started in, so its later queued actions go too.
		static int generation;
		[ThreadStatic] static bool isWorker;
		[ThreadStatic] static int workerGeneration;

		static int CurrentGeneration()
		{
			return isWorker ? workerGeneration : System.Threading.Volatile.Read(ref generation);
		}

		public static void Init()
		{
			if (pump != null) return;
			GameObject go = new GameObject("_SyrinexThreads");
			pump = go.AddComponent<ThreadsPump>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}

		/// <summary>Runs the action on a background thread of its own.</summary>
		public static void RunAsync(Action action)
		{
			int gen = CurrentGeneration();
			System.Threading.Thread thread = new System.Threading.Thread(() => {
				isWorker = true;
				workerGeneration = gen;
				try {
					action();
				} catch (Exception e) {
					Debug.LogError(e.ToString());
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>Runs the action on the main thread, in the pump's next Update.</summary>
		public static void QueueOnMainThread(Action action)
		{
			queue.Enqueue(new KeyValuePair<int, Action>(CurrentGeneration(), action));
		}

		/// <summary>
		/// Calls update once a frame (main thread) for ms milliseconds of game time, the first time in
		/// the pump's next Update, then onComplete once (null allowed).
		/// </summary>
		public static void RunInUpdate(float ms, string name, Action update, Action onComplete = null)
		{
			Start(ms, name, update, onComplete);
		}

		// RunInUpdate, giving back the entry (null when not added) for IsRunning.
		internal static object Start(float ms, string name, Action update, Action onComplete)
		{
			// A worker started before KillAllThreads adds nothing.
			if (CurrentGeneration() != generation) return null;
			Entry entry = new Entry();
			entry.name = name;
			entry.ms = ms;
			entry.update = update;
			entry.onComplete = onComplete;
			lock (running) running.Add(entry);
			return entry;
		}

		// True while the entry has neither completed nor been dropped by KillAllThreads.
		internal static bool IsRunning(object entry)
		{
			lock (running) return entry != null && running.Contains((Entry)entry);
		}

		/// <summary>Drops every queued action, every RunInUpdate entry and the later actions of
		/// running workers. Work started afterwards runs as usual.</summary>
		public static void KillAllThreads()
		{
			System.Threading.Interlocked.Increment(ref generation);
			KeyValuePair<int, Action> item;
			while (queue.TryDequeue(out item)) { }
			lock (running) running.Clear();
		}

		// Called by the pump's Update. An exception leaves the frame's remaining work for the next
		// frame (the host prints it as a script exception).
		internal static void Pump()
		{
			int count = queue.Count;
			KeyValuePair<int, Action> item;
			while (count-- > 0 && queue.TryDequeue(out item)) {
				if (item.Key == generation) item.Value();
			}

			Entry[] entries;
			lock (running) entries = running.ToArray();
			foreach (Entry entry in entries) {
				lock (running) {
					if (!running.Contains(entry)) continue;
				}
				if (!entry.fresh) entry.elapsed += Time.deltaTime;
				entry.fresh = false;
				if (entry.elapsed * 1000 + 0.001 < entry.ms) {
					entry.update();
				} else {
					lock (running) running.Remove(entry);
					if (entry.onComplete != null) entry.onComplete();
				}
			}
		}
	}

	/// <summary>The pump object's script made by Threads.Init.</summary>
	internal class ThreadsPump : MonoBehaviour
	{
		void Update()
		{
			Threads.Pump();
		}
	}
}
