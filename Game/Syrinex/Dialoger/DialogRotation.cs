/*
 * Enum of three orientation modes: face the camera, stay fixed, or rotate about Y only.
 */
namespace Syrinex.Dialoger
{

    public enum DialogRotation
    {
        LookAtCamera, Fixed, YOnly
    }

}
