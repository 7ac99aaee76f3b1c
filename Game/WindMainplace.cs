/*
 * Gives the strong wind a new pitch between 0.8 and 1.1 at start and every 5000 after that;
 * without a source the loop keeps running.
 */
using UnityEngine;
using Syrinex;

public class WindMainplace : MonoBehaviour {
    public AudioSource windStrong;

    private void Start() {
        ChangePitch();
    }
    private void ChangePitch() {
        float randPitch = Random.Range(0.8f, 1.1f);
        if(windStrong != null)
            windStrong.pitch = randPitch;
        Syrinex.Timer.Wait(5000, () => {
            ChangePitch();
        });
    }
}
