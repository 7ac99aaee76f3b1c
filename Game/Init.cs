/*
 * Per-scene bootstrap. Awake runs the one-time global setup, resets time scale, records the level
 * name for Timer and clears queued Timer actions. Start fades in from black, and each physics step
 * runs the global input checks and returns to the Start scene after an idle period.
 */
using UnityEngine;
using System;

public class Init : MonoBehaviour 
{
    public float resetToMenuTimeout = 0;

	void Awake ()
	{
        Logic.Init();
        Time.timeScale = 1;
        Logic.levelName = Application.loadedLevelName;
        Syrinex.Timer.currentLevel = Logic.levelName;
        Syrinex.Timer.ClearActions();
	}

    void Start () 
    {
        if (Logic.GetGUIEngine())
        {
            Logic.GetGUIEngine().BlackScreen();
            Logic.GetGUIEngine().FadeIn(5, 1000);
        }
        
	}

    void FixedUpdate()
    {
        Logic.Check();

        // A timeout of 0 turns the idle return to the menu off.
        if (this.resetToMenuTimeout != 0)
        {
            if ((DateTime.Now - Syrinex.Input.lastInput).TotalSeconds > this.resetToMenuTimeout)
            {
                // Keyed DoOnce stops the still-true idle check from scheduling the scene load on
                // every following step.
                Syrinex.Timer.DoOnce("resetToMenu", this.GoBackToMenu);
            }
        }
    }

    void GoBackToMenu()
    {
        Debug.Log("Reset to Menu....");
        Application.LoadLevel("Start"); 
    }
    
}
