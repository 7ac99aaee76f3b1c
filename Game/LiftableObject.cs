/*
 * Makes a rigidbody liftable by the violin's music radius. While the object stays in a musicRadius
 * trigger during violin play, it remembers that ViolinEngine and its distance to it. After the
 * object leaves the trigger, each physics step compares the new distance to lower it, drop it
 * under gravity, or release it. On start it spawns ground smoke sized from its collider and
 * renderer bounds and looks up optional hover and hit sounds under a soundBuildings child. Hard
 * landings on ground or nature play scaled hit sounds and smoke, and the object destroys itself
 * below a set height.
 */
using UnityEngine;
using System;

[RequireComponent (typeof (Rigidbody))]
public class LiftableObject : MonoBehaviour
{
	/// <summary>
	/// Height above the starting y that ReachedMaxHeight compares against.
	/// </summary>
	public float maxHeight = 10F;
	public float releaseDistance = 2F;
    /// <summary>
    /// A world y value; falling below it destroys the object.
    /// </summary>
    public float destroyOnDistance = -70F;
    public bool playSounds = false;
    public bool ignoreHoverTime = false;

    public GameObject prefabSmoke;
    ParticleSystem smoke;

    Vector3 startPos;
    ViolinEngine lastVioline;
    float lastDistance = 0F;
    bool checkDistance;

    float startSmokeSize;
    float startSmokeLifetime;
    float volume;

    AudioSource soundHover;
    AudioSource soundHit;

	// Use this for initialization
	void Start () 
	{
        // World starting position; lowering never takes the object below its y.
        this.startPos = transform.position;
        this.transform.tag = "liftable";

        if(this.prefabSmoke != null)
        {
            // With a smoke prefab set, the object needs a BoxCollider, since its bounds are read
            // straight away.
            BoxCollider col = this.GetComponent<BoxCollider>();
            Bounds colBounds = col.bounds;
            Bounds r = this.renderer.bounds;

            GameObject s = Instantiate(this.prefabSmoke, colBounds.center, this.transform.rotation) as GameObject;
            // Smoke covers the collider footprint, with depth cut to a fifth.
            s.transform.localScale = new Vector3(colBounds.size.x, colBounds.size.y, colBounds.size.z / 5);
            // Shifted down by half the collider height so the smoke sits at the object's base.
            s.transform.localPosition += Vector3.down * colBounds.extents.y; 

            s.transform.parent = this.transform;
            this.smoke = s.GetComponent<ParticleSystem>();

            // Renderer bounds volume, for example 2 by 3 by 4 gives 24.
            this.volume = r.size.x * r.size.y * r.size.z;
            // Clamped to 40..200, so a volume of 24 emits at 40.
            this.smoke.emissionRate = Mathf.Clamp(this.volume, 40, 200);

            // Volume 20..3500 is remapped onto start sizes 1.5..10; the result is kept so
            // CreateGroundSmoke can restore it after a large puff.
            this.smoke.startSize = Syrinex.Converter.Remap(this.volume, 20, 3500, 1.5F, 10.0F);
            this.startSmokeSize = this.smoke.startSize;
            this.startSmokeLifetime = this.smoke.startLifetime;
        }
        // A soundBuildings child turns sounds on by itself; if playSounds is set without that
        // child, the lookups below find nothing.
        if (transform.FindChild("soundBuildings") != null)
        {
            this.playSounds = true;
        }
        if (this.playSounds)
        {
            this.soundHover = transform.FindChild("soundBuildings").FindChild("Hover").GetComponent<AudioSource>();
            this.soundHit = transform.FindChild("soundBuildings").FindChild("GroundHit").GetComponent<AudioSource>();
        }
	}

	void FixedUpdate () 
	{
        if(this.lastVioline != null)
        {
            // Either flag drops the object under gravity on every step while a violin is
            // remembered.
            if (this.lastVioline.GetResetGravity() || this.ignoreHoverTime)
            {
                ActivedGravity();
            }

            if (this.checkDistance)
            {
                // Same formula as in OnTriggerStay, so the difference compares like with like.
                float currentDistance = (transform.position - this.lastVioline.transform.position).magnitude + this.lastVioline.GetRadiusSize();

                //Decrease height.....
                if (currentDistance - this.lastDistance < -0.2)
                {
                    // The difference is negative here, so the target lies that far below; lerping
                    // by 0.01 moves 1% of the way, for example 0.01 units for a difference of -1.
                    Vector3 currentPos = Vector3.Lerp(transform.position, transform.position - Vector3.down * (currentDistance - this.lastDistance), 0.01F);

                    // Lowering stops at the starting height, where gravity takes over instead.
                    if (currentPos.y > this.startPos.y)
                    {
                        rigidbody.position = currentPos;
                    }
                    else
                    {
                        ActivedGravity();
                    }


                }

                //Release one....
                if (currentDistance - this.lastDistance > this.releaseDistance)
                {
                    ActivedGravity();
                    this.lastVioline = null;
                    this.checkDistance = false;
                    // Restores the cheaper collision and interpolation modes that OnTriggerStay
                    // switched on.
                    rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                    rigidbody.interpolation = RigidbodyInterpolation.None;
                }

            }

            
        }

        this.DestroyOnDistance(this.destroyOnDistance);
	}

    void ActivedGravity()
    {
        rigidbody.useGravity = true;

        // The hover fade runs only if the hover sound is playing.
        if (this.playSounds && this.soundHover.isPlaying)
        {
            Syrinex.Audio.FadeOut(this.soundHover, 0.8F, 10);
        }
    }


    public bool ReachedMaxHeight()
    {
        if (transform.position.y < startPos.y + this.maxHeight)
        {
            return false;
        }
        return true;
    }

    void CreateGroundSmoke(float speed)
    {
        if (this.smoke != null)
        {
            // Impacts at speed 14 or below make no smoke; above 25, objects with volume over 10
            // get a fixed large puff.
            if (speed > 14)
            {
                if (speed > 25 && this.volume > 10)
                {
                    this.smoke.startSize = 12.5F;
                    this.smoke.startLifetime = 1.5F;
                }
                else
                {
                    // Resets the size and lifetime so an earlier large puff does not carry over
                    // into smaller impacts.
                    this.smoke.startSize = this.startSmokeSize;
                    this.smoke.startLifetime = this.startSmokeLifetime;
                }

                if (!this.smoke.isPlaying)
                {
                    this.smoke.Play();
                }
                
            }
        }        
    }

    void OnCollisionEnter(Collision collision)
    {
        // Collision and trigger callbacks still arrive when this component is disabled, so each
        // handler checks enabled itself.
        if (!this.enabled) return;

        if (collision.gameObject.tag == "ground" || collision.gameObject.tag == "nature")
        {
            if (this.playSounds)
            {
                if (collision.relativeVelocity.y > 5)
                {
                    // Relative y speed 10..25 is remapped onto volume 1..0.5, and pitch onto
                    // 1..0.6; a speed of 17.5 gives volume 0.75, and the clamps bound speeds
                    // outside that range.
                    float volume = Mathf.Clamp(Syrinex.Converter.Remap(collision.relativeVelocity.y, 10, 25, 1.0F, 0.5F), 0.0F, 1.0F);
                    float pitch = Mathf.Clamp(Syrinex.Converter.Remap(collision.relativeVelocity.y, 10, 25, 1.0F, 0.6F), 0.0F, 2.0F);
                    this.soundHit.volume = volume;
                    this.soundHit.pitch = pitch;
                    this.soundHit.Play();
                }
            }

            this.CreateGroundSmoke(collision.relativeVelocity.magnitude);
        }
    }

	void OnTriggerStay (Collider collider)
	{
        if (!this.enabled) return;		

		// The radius is recognised by its object name, and only while the violin is being played.
		if (Logic.playingViolin && collider.gameObject.name == "musicRadius") {

		    lastVioline = collider.gameObject.GetComponent<ViolinEngine>();
			rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		    rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
			
			float currentDistance = (transform.position - collider.transform.position).magnitude + lastVioline.GetRadiusSize();

            this.lastDistance = currentDistance;
            // Kept false while inside the radius so FixedUpdate does not move or release the
            // object until it exits.
            this.checkDistance = false;

            if (this.lastVioline.GetModeActive())
            {
                if (this.playSounds && !this.soundHover.isPlaying)
                {
                    this.soundHover.Play();
                }
            }
		}
		
	}
    void OnTriggerExit (Collider collider)
    {
        if (!this.enabled) return;		

		if (collider.gameObject.name == "musicRadius") {
			// From here FixedUpdate starts comparing the distance each step against the value
			// recorded at the last stay.
			checkDistance = true;
		}		
    }

    void DestroyOnDistance(float distance)
    {
        if (transform.position.y < distance)
        {
            Destroy(this.gameObject);
        }
    }
}
