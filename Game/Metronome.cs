/*
 * Swings the pendulum in a cycle driven by iTween callbacks that are named by string. StartPush,
 * PushToLeft or PushToRight rotates out by rotationAngle, PushToCenter rotates back, and
 * CenterState plays the tick and, after centerWaitTime, swings to the opposite side. A stop
 * request takes effect at the next centre pass by setting state to Stopped, which no switch case
 * continues; SetStopMetronome(false) restarts the cycle.
 */
using UnityEngine;

public class Metronome : MonoBehaviour {
    public AudioSource metronomeSound;
    public AudioSource metronomeSoundHard;
    public int rotationAngle = 130;
    public int centerWaitTime = 500;
    public float rotationSpeed = 10;
    public iTween.EaseType easyTypeCenter = iTween.EaseType.linear;
    public iTween.EaseType easyTypeSides = iTween.EaseType.linear;

    /// <summary>
    /// Left or Right records which side the current swing went to, so PushToCenter knows which way
    /// to return; Stopped is polled by others through GetState.
    /// </summary>
    private MetronomeState state;
    private bool stopMetronome;

	// Use this for initialization
    private void Start() {
        StartPush();
    }

    private void PushToCenter() {
        float move;
        if (state == MetronomeState.Left)
            move = -rotationAngle;
        else
            move = rotationAngle;
        // iTween sends oncomplete names as messages to this object, so renaming these private
        // methods breaks the cycle.
        iTween.RotateAdd(gameObject, iTween.Hash("x", move, "time", rotationSpeed, "easetype", easyTypeSides, "oncomplete", "CenterState"));
    }
    private void CenterState() {
        if (stopMetronome) {
            state = MetronomeState.Stopped;
            Debug.Log("play metronome Stop sound");
        }   
        else {
            metronomeSound.Play();
            Syrinex.Timer.Wait(100, () => {
                Logic.GetCameraEngine().CameraShake(0.03f, 0.4f);
            });
        }
        Syrinex.Timer.Wait(centerWaitTime, () => {
            switch (state) {
                case MetronomeState.Left:
                    PushToRight();
                    break;

                case MetronomeState.Right:
                    PushToLeft();
                    break;
            }   
        });    
    }
    private void StartPush() {
        metronomeSound.Play();
        state = MetronomeState.Left;
        iTween.RotateAdd(gameObject, iTween.Hash("x", rotationAngle, "time", rotationSpeed, "easetype", easyTypeCenter, "oncomplete", "PushToCenter"));
    }
    private void PushToLeft() {
        state = MetronomeState.Left;
        iTween.RotateAdd(gameObject, iTween.Hash("x", rotationAngle, "time", rotationSpeed, "easetype", easyTypeCenter, "oncomplete", "PushToCenter"));
    }
    private void PushToRight() {
        state = MetronomeState.Right;
        iTween.RotateAdd(gameObject, iTween.Hash("x", -rotationAngle, "time", rotationSpeed, "easetype", easyTypeCenter, "oncomplete", "PushToCenter"));
    }

    public void SetStopMetronome(bool state) {
        if(state)
            stopMetronome = true;
        else {
            stopMetronome = false;
            // Pretending the last swing went right makes CenterState tick and then call
            // PushToLeft.
            this.state = MetronomeState.Right; // set this to check for states
            CenterState();
        }
    }

    public MetronomeState GetState() {
        return state;
    }
}
