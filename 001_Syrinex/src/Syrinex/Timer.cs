using UnityEngine;
using System.Collections.Generic;

namespace Syrinex {
	public class Timer
	{
		public static string currentLevel;

		public static Dictionary<string, int> doActions = new Dictionary<string, int>();

		public Timer ()
		{

		}

		public static void Wait (int delay, System.Action action)
		{
			// The level is captured when the worker starts; the action runs on the main thread
			// only if the level is unchanged after the delay.
			Threads.RunAsync(() => {
				string realLevel = currentLevel;
				System.Threading.Thread.Sleep(delay);
				
				if(realLevel == currentLevel)
				{
					Threads.QueueOnMainThread(() => 
					                              {
						action.Invoke();
					});
				}
				else
				{
					// Level is changing, do not execute action
				}
			});
		}

		public static void DoOnce(string name, System.Action action)
		{
			if(!doActions.ContainsKey(name))
			{
				action.Invoke();
				// Marked only after the action returns, so an action that throws stays unmarked
				// and runs again.
				doActions[name] = 1;
			}

		}

		public static void ClearActions()
		{
			doActions.Clear();
		}



	}

}
