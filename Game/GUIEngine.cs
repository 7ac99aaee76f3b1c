/*
 * Camera-side helper that other scripts call to drive screen fades through a CameraFade component,
 * the cut-scene overlay fade, the instruction panel texture, the SunShafts effect and a centred
 * text label. Fades can be deferred through Timer.Wait when a nonzero delay is given. The centred
 * label is drawn in OnGUI from state set by the SetCenterText and SetShowCenterText setters, so
 * callers set text and colour before enabling it.
 */
using UnityEngine;
using Syrinex;

public class GUIEngine : MonoBehaviour
{
    public Transform energieBar;
    public Transform cutSceneFade;
    public Transform instructionPanel;

    public Font centerTextFont;

    Color _tmpGuiColor;
    bool showCenterText = false;
    string centerText;

	void Start ()
	{
        // Starting colour for the centred text; SetShowCenterTextAlpha changes only its alpha,
        // while SetShowCenterTextColor replaces it including alpha.
        this._tmpGuiColor = Color.black;
	}
	
    void Update()
    {
        
    }


    public void BlackScreen()
    {
        this.GetComponent<CameraFade>().SetScreenOverlayColor(new Color(0, 0, 0, 1));
    }
    public void FadeIn(float time, int delay = 0)
    {
        // Zero means fade now; any other value, including a negative one, is handed to Timer.Wait.
        if(delay != 0)
        {
            Timer.Wait(delay, () => 
            {
                // Fading to fully transparent black reveals the scene from the opaque overlay set
                // by BlackScreen.
                this.GetComponent<CameraFade>().StartFade(new Color(0, 0, 0, 0), time);
            });
        }
        else
        {
            this.GetComponent<CameraFade>().StartFade(new Color(0, 0, 0, 0), time);
        }
    }
    public void FadeOut(float time, int delay = 0, FadeColor color = FadeColor.Black)
    {
        // Only FadeColor.White changes the colour; every other value fades to black.
        Color fadeColor = Color.black;

        if (color == FadeColor.White)
        {
            fadeColor = Color.white;
        }

        if (delay != 0)
        {
            Timer.Wait(delay, () =>
            {
                this.GetComponent<CameraFade>().StartFade(fadeColor, time);
            });

        }
        else
        {
            this.GetComponent<CameraFade>().StartFade(fadeColor, time);
        }


    }

    public Transform GetEnergyBar()
    {
        return energieBar;
    }
    public Transform GetCutSceneFade()
    {
        return this.cutSceneFade;
    }

    public void SetCutScene(bool state)
    {
        if (state)
        {
            this.cutSceneFade.gameObject.GetComponent<ObjectFade>().FadeIn();
        }
        else
        {
            this.cutSceneFade.gameObject.GetComponent<ObjectFade>().FadeOut();
        }
        
    }

    public void SetInstructionPanel(InstructionType type)
    {
        this.instructionPanel.GetComponent<InstructionPanel>().ChangeInstruction(type);
    }

    public void SetSunShaft(bool state)
    {
        if (state)
        {
            this.GetComponent<SunShafts>().enabled = true;
        }
        else
        {
            this.GetComponent<SunShafts>().enabled = false;
        }

       
    }

    public float GetSunSHaftIntensity()
    {
        return this.GetComponent<SunShafts>().sunShaftIntensity;
    }

    public void SetSunShaftIntensity(float value)
    {
        this.GetComponent<SunShafts>().sunShaftIntensity = value;
    }

    void OnGUI()
    {
        if (this.showCenterText)
        {
            // A depth of -100 draws this label in front of OnGUI content with a higher depth.
            GUI.depth = -100;
            GUI.color = this._tmpGuiColor;
            // GetStyle returns the skin's shared Label style, so the alignment, font and size set
            // here stay in effect for other labels drawn with this skin.
            GUIStyle style = GUI.skin.GetStyle("Label");
            style.alignment = TextAnchor.UpperCenter;
            style.font = this.centerTextFont;
            style.fontSize = 30;
            // A 500 by 50 box centred on screen: at 1920 by 1080 it starts at x 710, y 515.
            GUI.Label(new Rect((Screen.width / 2) - 250,
                               (Screen.height / 2) - 25,
                               500,
                               50), this.centerText, style);
        }
    }

    public void SetShowCenterText(bool state)
    {
        this.showCenterText = state;
    }
    public void SetShowCenterTextAlpha(float value)
    {
        this._tmpGuiColor.a = value;
    }

    public void SetShowCenterTextColor(Color color)
    {
        this._tmpGuiColor = color;
    }
    public void SetCenterText(string text)
    {
        this.centerText = text;
    }

}
