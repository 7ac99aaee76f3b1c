using UnityEngine;
using System.Collections.Generic;

namespace Syrinex {
	public class Timer
	{
		public static volatile string currentLevel;

		public static Dictionary<string, int> doActions = new Dictionary<string, int>();

		public Timer ()
		{

		}

		public static void Wait (int delay, System.Action action)
		{
			// The level is captured when Wait is called; the action runs on the main thread
			// only if the level is unchanged after the delay.
			string realLevel = currentLevel;
			Threads.RunAsync(() => {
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
