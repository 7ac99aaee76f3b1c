/*
 * Opens the main gate once it has been lifted above local height 47.9. A keyed Timer.DoOnce plays
 * the gate sound from 1.4 s in and fades the hover sound. Through Threads.RunInUpdate it then
 * keeps applying a force scaled from the violin's for 1500 before freezing the gate as kinematic
 * and disabling its LiftableObject.
 */
using UnityEngine;
using Syrinex;

public class MainGateEngine : MonoBehaviour {

    public AudioSource soundMainGate;

    public bool doorOpen = false;

	void Start () {
	
	}

    void FixedUpdate()
    {
        // Checked every physics step; the DoOnce key keeps the opening from repeating while the
        // gate stays above this height.
        if (transform.localPosition.y > 47.9F)
        {
            Timer.DoOnce("openMainGate",
            () =>
            {
                Debug.Log("open MainGate");

                this.doorOpen = true;
                this.soundMainGate.time = 1.4F;
                this.soundMainGate.Play();
                // Requires the soundBuildings and Hover children that LiftableObject also uses.
                Audio.FadeOut(transform.FindChild("soundBuildings").FindChild("Hover").GetComponent<AudioSource>(),
                                    0.8F, 10);

                Threads.RunInUpdate(1500, "keepDoorGoingUp", () =>
                {
                    // deltaTime times 50 is 1 at a 0.02 s step, so the force is gravity times the
                    // violin force divided by 1.5.
                    rigidbody.AddForce((Logic.GetViolinForce() / 1.5F) * Physics.gravity * Time.deltaTime * 50);

                },
                () =>
                {
                    Debug.Log("stop that stuff");
                    rigidbody.useGravity = false;
                    rigidbody.isKinematic = true;
                    // Disabling LiftableObject stops its FixedUpdate and makes its trigger and
                    // collision handlers return early.
                    this.GetComponent<LiftableObject>().enabled = false;
                    
                    
                });
            });
        } 
    }
}
