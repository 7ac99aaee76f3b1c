/*
 * Plays the high background sound when this event fires.
 */
using UnityEngine;

public class EventMainplaceSound : EventAbstract {
    public AudioSource soundBackgroundHigh;

    public override void EventTriggered() {
        soundBackgroundHigh.Play();
    }
}
