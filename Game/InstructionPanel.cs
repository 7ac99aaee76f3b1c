/*
 * Shows an instruction picture on this object's renderer for the requested InstructionType,
 * choosing gamepad variants when Logic reports a controller and hiding the renderer for None.
 */
using UnityEngine;

public class InstructionPanel : MonoBehaviour
{
    public Texture2D instructionFog;

    public Texture2D instructionWalk;
    public Texture2D instructionPlay;
    public Texture2D instructionScroll;
    public Texture2D instructionCamera;

    public Texture2D instructionWalkGamepad;
    public Texture2D instructionPlayGamepad;
    public Texture2D instructionScrollGamepad;
    public Texture2D instructionCameraGamepad;

	void Start ()
	{
	}

    public void ChangeInstruction(InstructionType type)
    {
        if (type == InstructionType.None)
        {
            // Returns early so the texture is left unchanged while hidden.
            this.renderer.enabled = false;
            return;
        }

        this.renderer.enabled = true;

        // A type with no matching case leaves this null, so the material is shown with no main
        // texture.
        Texture2D texture = null;

        // True only when InControl lists more than one device.
        if (Logic.IsControllerAttached())
        {

            switch (type)
            {
                case InstructionType.Walk:
                    texture = this.instructionWalkGamepad;
                    break;
                case InstructionType.Play:
                    texture = this.instructionPlayGamepad;
                    break;
                case InstructionType.Fog:
                    // Fog has a single texture shared by both input modes.
                    texture = this.instructionFog;
                    break;
                case InstructionType.Scroll:
                    texture = this.instructionScrollGamepad;
                    break;
                case InstructionType.Camera:
                    texture = this.instructionCameraGamepad;
                    break;
            }
        }
        else
        {
            switch (type)
            {
                case InstructionType.Walk:
                    texture = this.instructionWalk;
                    break;
                case InstructionType.Play:
                    texture = this.instructionPlay;
                    break;
                case InstructionType.Fog:
                    texture = this.instructionFog;
                    break;
                case InstructionType.Scroll:
                    texture = this.instructionScroll;
                    break;
                case InstructionType.Camera:
                    texture = this.instructionCamera;
                    break;
            } 
        }

        // Accessing renderer.material gives this object its own material instance, so other
        // objects using the same material keep their texture.
        this.renderer.material.mainTexture = texture;

        
    }
}
