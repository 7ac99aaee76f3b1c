/*
 * Drives a fog volume through two modes. While move mode is on, the fog creeps toward the player
 * each physics step. If the player is inside its trigger and the rescue event has had no first
 * contact, it enables a noise image effect tied to the player's health, plays a pitch-wobbled evil
 * sound and calls the player's fog-contact handler. Otherwise it switches those off and calls
 * ReHeal. SetMoveMode and SetMoveBackMode switch between advancing and retreating to the starting
 * local position, and turning move mode off also fades the fog sound and hides the climb-up event.
 */
using UnityEngine;
using System;


public class FogEngine : MonoBehaviour {

    public Transform player1;
    public NoiseEffect noise;
    public AudioSource noiseSound;
    public AudioSource noiseEvilSound;

    public bool moveMode = false;
    public bool moveBackMode = false;

    public EventFootPrints eventFootPrints;
    public EventClimbUp eventClimbUp;
    public EventRescue eventRescue;

    Player1 playerScript;

    Vector3 startPos;

    bool playerContact = false;

    void Start()
    {
        this.playerScript = player1.GetComponent<Player1>();
        // Saved as a local position because MoveFogBack lerps localPosition back to it.
        this.startPos = this.transform.localPosition;
    }

    void FixedUpdate()
    {
        if (this.moveMode)
        {

            this.MoveFog();

            if (this.playerContact && !this.eventRescue.HadFirstContact())
            {
                this.noise.enabled = true;

                // Remaps health from 0..100 onto 2..1, so full health gives a grain minimum of 1
                // and lower health raises it toward 2.
                this.noise.grainIntensityMin = Syrinex.Converter.Remap(this.playerScript.health, 0, 100, 2.0F, 1.0F);

                if (!this.noiseEvilSound.isPlaying)
                {
                    this.noiseEvilSound.Play();
                }

                // Re-randomised every physics step while contact lasts, which gives the sound its
                // wavering pitch.
                this.noiseEvilSound.pitch = UnityEngine.Random.Range(0.85F, 1.2F);

                this.playerScript.OnFogContact();
            }
            else
            {
                // This branch runs every physics step without contact, so Stop and ReHeal are
                // called repeatedly, not once on exit.
                this.noise.enabled = false;
                this.noiseEvilSound.Stop();
                this.playerScript.ReHeal();

                if (this.eventRescue.HadFirstContact() && Logic.playingViolin)
                {
                    // Halves the volume on every physics step while this holds, so it decays
                    // geometrically: a volume of 1 becomes 0.125 after three steps.
                    this.noiseSound.volume = this.noiseSound.volume / 2;
                }
            }
        }
        // Not an else of move mode, so both movements would run if both flags were set directly;
        // SetMoveBackMode(true) clears move mode to avoid that.
        if (this.moveBackMode)
        {
            this.MoveFogBack();
        }
        
    }


    public void SetMoveMode(bool state)
    {
        this.moveMode = state;

        if (!state)
        {
            this.SetFogEffects(state);
            this.eventClimbUp.gameObject.SetActive(false);   
        }
        else
        {
            this.eventFootPrints.gameObject.SetActive(false);
            this.eventClimbUp.gameObject.SetActive(true);
        }

        
    }
    public void SetMoveBackMode(bool state)
    {
        this.moveBackMode = state;
        if (state)
        {
            this.SetMoveMode(false);
        }
    }

    public void SetFogEffects(bool state)
    {
        if (state)
        {
            this.noiseSound.Play();
        }
        else
        {
            this.noise.enabled = false;
            Syrinex.Audio.FadeOut(this.noiseSound, 4F, 0.2F);
        }
    }

    public void MoveFog()
    {
        // Lerps by 0.1 times the step time, so with a 0.02 s step the fog covers 0.2% of the
        // remaining distance each step and slows as it nears the player.
        this.transform.position = Vector3.Lerp(this.transform.position, this.player1.position, 0.1F * Time.deltaTime);
    }
    public void MoveFogBack()
    {
        this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, this.startPos, 0.2F * Time.deltaTime);
    }

    public void FollowPlayer()
    {

    }

    void OnTriggerEnter(Collider other)
    {


        // Contact is matched by object name, so any collider whose object shares the player's name
        // counts.
        if (other.transform.name == this.playerScript.name)
        {
            this.playerContact = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.transform.name == this.playerScript.name)
        {
            this.playerContact = false;
        }
    }
}
