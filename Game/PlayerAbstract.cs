/*
 * Drives a rigidbody character. Update reads input and checks the ground only while the player is
 * active, and it calls Respawn whenever the height is below 35. FixedUpdate turns the stored axes
 * into MovePosition and MoveRotation steps, applies any pending jump impulse, then runs
 * AnimatedControls for scripted walks. Scripted walks are flags set through SetWalkForward,
 * SetWalkLeft and SetWalkRight and cleared after one physics step, so a caller must set them every
 * step to keep walking.
 */
using UnityEngine;

public class PlayerAbstract : MonoBehaviour {
    #region vars
    /// <summary>
    /// This is set through SetActive; when it is false, input and ground checks stop, but the
    /// height check in Update still runs.
    /// </summary>
    private bool isActive;
	public float speed_forward;
	public float speed_backward;
	public float speed_horizontal;
	public float speed_left;
	public float speed_right;
	public float speed_jump;
	
	private PlayerState state;
    
    private bool blockJump;

    protected bool walkForward;
    /// <summary>
    /// Counts the physics steps of scripted forward walking for the speed ramp; only the stop block
    /// resets it to 0.
    /// </summary>
    private int walkCounter;

    protected bool walkForwardUp;
	private bool walkBack;
	private bool walkLeft;
	private bool walkRight;
	private bool jump;
    private bool landed;
    private bool respawned;
    /// <summary>
    /// True for groundRaycastLocktime after a jump starts; while it is set, CheckGroundContact is
    /// skipped, because finding ground at take-off would set state back to idle and landed back to
    /// true.
    /// </summary>
    private bool groundRaycastWait;
    protected int groundRaycastLocktime = 100;

    public Animator playerAnimation;
    public AudioSource soundWalkGround;
    public AudioSource soundWalkStairs;
    public AudioSource soundJump;
    public AudioSource soundLanding;
    public AudioSource soundRespawn;

    private Transform _cameraTransform;
    private float _horizontalAxis;
    private float _verticalAxis;

    public float health = 100;
    /// <summary>
    /// This is compared with the y position, not with a distance: below a height of 35 the player
    /// respawns.
    /// </summary>
    private float destroyOnDistance = 35; // distance to destroy
    protected Vector3 respawnPos = new Vector3(0, 0, 0);
    /// <summary>
    /// Only y is ever written, so the rotation built from this is pure yaw, with x and z at zero.
    /// </summary>
    private Vector3 _mouseTurn = new Vector3(0,0,0);
   
    #endregion
    #region intern
    public void Start() {
        // Putting the centre of mass one unit below the pivot makes the body less prone to tipping
        // over.
        rigidbody.centerOfMass = new Vector3(0, -1, 0);
        _cameraTransform = Camera.main.transform;
    }
    public void Update() {
        if (isActive) {
            InputControl();
            if (!groundRaycastWait) {
                CheckGroundContact();
            }     
        }
        DestroyOnDistance(destroyOnDistance);
    }

    
    private float GetAxisSpeed(float axis) {
        if (axis < 0)
            axis *= -1;
        return axis;
    }
    /// <summary>
    /// Steps sound only for an axis magnitude of 0.4 or more, and a new clip starts only after the
    /// previous one has ended, each time with a random pitch between 0.8 and 1.1.
    /// </summary>
    private void WalkingSounds() {
        if (GetAxisSpeed(_verticalAxis) < 0.4f)
            return;
        if (WallDetectionEngine.GetActualGroundTag() == "stair") {
            if (!soundWalkStairs.isPlaying) {
                soundWalkStairs.pitch = Random.Range(0.8f, 1.1f);
                soundWalkStairs.Play();
            }
        }
        else {
            if (!soundWalkGround.isPlaying) {
                soundWalkGround.pitch = Random.Range(0.8f, 1.1f);
                soundWalkGround.Play();
            }
        }
       
       
    }
	/// <summary>
	/// Speed starts as speed_forward, or speed_backward when the axis is negative; it is halved for
	/// each side wall and quartered while the violin plays. The direction is not normalised: with
	/// speed_forward 8 and a wall on the right, the step moves along forward minus right (length
	/// about 1.41) at speed 4, about 5.7 per unit of axis and time. With walls on both sides the
	/// step moves plain forward at speed 2.
	/// </summary>
	public void FixedUpdate(){
        playerAnimation.speed = 1f;
        if (_verticalAxis != 0) {
            if (!WallDetectionEngine.IsWallInFront(transform)) {
                playerAnimation.SetBool("Running", true);

                float _speed = speed_forward;
                if (_verticalAxis < 0)
                    _speed = speed_backward;
                Vector3 _direction = transform.forward;
                if (WallDetectionEngine.IsWallOnRight(transform)) {
                    _direction -= transform.right;
                    _speed /= 2f;
                }
                if (WallDetectionEngine.IsWallOnLeft(transform)) {
                    _direction += transform.right;
                    _speed /= 2f;
                }
                    
                if (Logic.playingViolin) {
                    _speed /= 4f;
                }
                else {
                    if (landed)
                        WalkingSounds();
                }



                // A negative axis flips the direction, so walking backward needs no separate
                // vector.
                Vector3 movePos = transform.position + _direction * _verticalAxis * Time.deltaTime * _speed;
                rigidbody.MovePosition(movePos);
            }
        }
        else {
            playerAnimation.SetBool("Running", false);
            soundWalkGround.Stop();
        }
        if (_horizontalAxis != 0) {
            // This is not scaled by time: an axis of 0.5 with speed_horizontal 4 turns the player
            // 2 degrees every physics step.
            Quaternion _rotation = Quaternion.Euler(new Vector3(0, _horizontalAxis * speed_horizontal, 0));
            rigidbody.MoveRotation(rigidbody.rotation * _rotation);
        }
        if (jump) {
            // The impulse is scaled by gravity: with gravity 9.81 downward, speed_jump 5 and a
            // fixedDeltaTime of 0.02, it is 9.81·5·10·0.02 = 9.81 upward. Clearing jump makes each
            // press push only once.
            rigidbody.AddForce(-Physics.gravity * speed_jump * 10 * Time.fixedDeltaTime, ForceMode.Impulse);
            jump = false;
        }
        AnimatedControls(); // the scripted SetWalk moves, last so their Running state stands
	}
    /// <summary>
    /// Carries out the scripted walk flags and clears each one after use; when a wall behind
    /// cancels a back walk, the stop block runs in the same call.
    /// </summary>
    private void AnimatedControls() {
        // forward walk 
        if (walkForward) {
            if (!WallDetectionEngine.IsWallInFront(transform)) {
                playerAnimation.SetBool("Running", true);


                if (landed) {
                    if (WallDetectionEngine.GetActualGroundTag() == "stair") {
                        if (!soundWalkStairs.isPlaying) {
                            soundWalkStairs.pitch = Random.Range(0.8f, 1.1f);
                            soundWalkStairs.Play();
                        }   
                    }
                    else {
                        if (!soundWalkGround.isPlaying) {
                            soundWalkGround.pitch = Random.Range(0.8f, 1.1f);
                            soundWalkGround.Play();
                        }   
                    }
                }

                // These directions are local and are turned into world space below; a side wall
                // also steers the player away by torque and halves the speed.
                Vector3 direction = Vector3.forward;
                float walkspeed = speed_forward;

                if (WallDetectionEngine.IsWallOnRight(transform)) {
                    direction = Vector3.forward - Vector3.right;
                    CtrlWalkLeft();
                    walkspeed /= 2f;
                }
                if (WallDetectionEngine.IsWallOnLeft(transform)) {
                    direction = Vector3.forward + Vector3.right;
                    CtrlWalkRight();
                    walkspeed /= 2f;
                }


              

                // Over the first 20 steps the speed ramps up linearly: with speed_forward 8, step
                // 5 gives 8/20·5 = 2. The ramp value replaces any halving from walls.
                if (walkCounter < 20)
                    walkspeed = speed_forward / 20f * walkCounter;

                if (Logic.playingViolin)
                    walkspeed /= 4;

                Vector3 desiredVelocity = transform.TransformDirection(direction) * walkspeed;
                // A VelocityChange by the difference sets the horizontal velocity straight to the
                // target, ignoring mass; zeroing y leaves gravity and jumps alone.
                Vector3 vel = desiredVelocity - rigidbody.velocity;
                vel.y = 0;
                rigidbody.AddForce(vel, ForceMode.VelocityChange);

                walkCounter++;
            }
            // player stop walking       
            walkForward = false;
        }
        if (walkBack) {
            // player backwards walk 
            if (!WallDetectionEngine.IsWallOnBehind(transform)) {
                playerAnimation.SetBool("Running", true);
                Vector3 desiredVelocity = transform.TransformDirection(new Vector3(0, 0, -1)) * speed_backward;
                Vector3 vel = desiredVelocity - rigidbody.velocity;
                vel.z = Mathf.Clamp(vel.z, -50, 50);
                vel.y = 0;
                rigidbody.AddForce(vel, ForceMode.VelocityChange);
            }
            else {
                // A wall behind turns the back walk into a stop, which the block below handles in
                // this same call.
                walkForwardUp = true;
            }
            walkBack = false;
        }
        if (walkForwardUp) {
            // player stop walking       
            playerAnimation.SetBool("Running", false);
            soundWalkGround.Stop();
            // Only the vertical part of the velocity is kept, so a fall continues, and the ramp
            // resets so the next scripted walk starts slowly.
            Vector3 vel = transform.TransformDirection(rigidbody.velocity);
            vel.x = 0;
            vel.z = 0;
            rigidbody.velocity = vel;
            walkCounter = 0;
            walkForwardUp = false;
        }
        // player left walk
        if (walkLeft) {
            CtrlWalkLeft();
        }
        if (walkRight) {
            // player right walk
            CtrlWalkRight();
        }
    }
    /// <summary>
    /// Turns by torque with high angular drag and with X and Z rotation frozen, so the body yaws
    /// without tipping; clearing the flag makes each request last one step.
    /// </summary>
    private void CtrlWalkLeft(float division = 1) {
        rigidbody.angularDrag = 30;
        rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        rigidbody.AddRelativeTorque(-Vector3.up * (speed_left / division) * 1);
        walkLeft = false; 
    }
    private void CtrlWalkRight(float division = 1) {
        rigidbody.angularDrag = 30;
        rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        rigidbody.AddRelativeTorque(Vector3.up * (speed_left / division) * 1);
        walkRight = false;
    }
    private void LateUpdate() {
    }
    /// <summary>
    /// Locked controls zero both axes so that FixedUpdate, which reads the stored values, stops
    /// moving and turning the player.
    /// </summary>
    private void InputControl() {
        if (Logic.lockControls) {
            _verticalAxis = 0;
            _horizontalAxis = 0;
            return;
        }
        _verticalAxis = Syrinex.Input.GetAxis("Vertical");
        if (GetAxisSpeed(Syrinex.Input.GetAxis("Horizontal")) > 0.35f) {
            _horizontalAxis = Syrinex.Input.GetAxis("Horizontal");
        }
        else {
            _horizontalAxis = 0;
        }            
        // A jump needs a state other than jumping and no block. It marks the player as jumping and
        // not landed, and caps turning at 3 until CheckGroundContact restores 6 on the ground.
        if (Syrinex.Input.GetButton("jump") && (state != PlayerState.jumping && !blockJump)) {
            playerAnimation.SetBool("Jumping", true);
            if (!soundJump.isPlaying)
                soundJump.Play();
            landed = false;
            state = PlayerState.jumping;
            jump = true;
            groundRaycastWait = true;


            rigidbody.maxAngularVelocity = 3f;

            Syrinex.Timer.Wait(groundRaycastLocktime, () => {
                groundRaycastWait = false;
            });
        }
        if (!Logic.playingViolin) {
            if (Syrinex.Input.GetAxis("musicRadius") < 0 || Syrinex.Input.GetAxis("musicRadiusRAW") < 0)
                Logic.GetCameraEngine().ZoomIn();
            if (Syrinex.Input.GetAxis("musicRadius") > 0 || Syrinex.Input.GetAxis("musicRadiusRAW") > 0)
                Logic.GetCameraEngine().ZoomOut();
        }
        // The left mouse button, or a right stick beyond 0.005, snaps the player's yaw to the
        // camera's.
        if (Syrinex.Input.GetButton("leftMouseButton")
            || GetAxisSpeed(Syrinex.Input.GetAxis("rightHorizontal")) > 0.005f
            || GetAxisSpeed(Syrinex.Input.GetAxis("rightVertical")) > 0.005f
            ) {
            _mouseTurn.y = _cameraTransform.eulerAngles.y;
            transform.rotation = Quaternion.Euler(_mouseTurn);
        }            
    }


#endregion
#region extern
    public void SetActive(bool state) {
        isActive = state;
        if(state)
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        else
            rigidbody.interpolation = RigidbodyInterpolation.None;
    }
    public void SetVisible(bool state) {
        foreach(Renderer _renderer in transform.GetComponentsInChildren<Renderer>()) {
            _renderer.enabled = state;
        }
    }
    public void SetBlockJump(bool state) {
        blockJump = state;
    }
    private void OnCollisionExit(Collision collision) {
        // Leaving a liftable object at a speed above 12 while not jumping drops all velocity to
        // zero.
        if (collision.gameObject.tag == "liftable" && state != PlayerState.jumping ) {
            if (rigidbody.velocity.magnitude > 12)
                rigidbody.velocity = Vector3.zero;
        }
    }
	
	public void StopPlayer(){
        Vector3 vel = rigidbody.velocity;
        vel.x = 0;
        vel.z = 0;
        rigidbody.velocity = vel;
	}
    public void IdlePlayer() {
        StopPlayer();
        playerAnimation.SetBool("Running", false);
        playerAnimation.SetBool("Playing", false);
        playerAnimation.SetBool("Jumping", false);
        playerAnimation.SetBool("Landing", false);
        playerAnimation.SetBool("Falling", false);
    }
    public void CheckGroundContact() {
        // Landing is handled on the first grounded frame only: a sound plays 150 later if the
        // player was falling faster than 10 and not in a scripted walk, and the Landing animation
        // is set for 500.
        if (WallDetectionEngine.IsPlayerOnGround(transform)) { // player is in air or on ground ?
            if (!landed) { // first frame after ?
                landed = true;
                
                if (!walkForward && rigidbody.velocity.y < -10)
                    Syrinex.Timer.Wait(150, () => { soundLanding.Play(); });

                playerAnimation.SetBool("Landing", true);
                Syrinex.Timer.Wait(500, () => {
                    playerAnimation.SetBool("Landing", false);
                });
            }
            playerAnimation.SetBool("Falling", false);
            state = PlayerState.idle;
            rigidbody.maxAngularVelocity = 6f;
        }
        else {
            landed = false;
            // Falling starts only while moving down, so the rising part of a jump keeps the
            // Jumping state.
            if (rigidbody.velocity.y < 0) {
                playerAnimation.SetBool("Jumping", false);
                playerAnimation.SetBool("Falling", true);
            }
        }
           
    }
    public bool IsPlayerOnGround() {
        return landed;
    }
    public void Teleport(Vector3 pos) {
        transform.position = pos;
    }
    public void Respawn() {
        // This guards against repeated calls, because DestroyOnDistance calls Respawn every frame
        // while the player is below the height limit, and the flag clears only when the teleport
        // runs.
        if (!respawned) {
            respawned = true;

            Logic.SetLockInput(true);
            Debug.Log("falling fadeOut");
            Logic.GetGUIEngine().FadeOut(2f, 0, FadeColor.Black);
           

            // Integer arithmetic gives 750·1000/600 = 1250, so the sound plays shortly before the
            // teleport at 1500.
            Syrinex.Timer.Wait(750 * 1000/600, () => {
                soundRespawn.Play();
            });

            Syrinex.Timer.Wait(1500 , () => {
                respawned = false;
                Debug.Log("respawn fadeIn");
                Teleport(respawnPos);
                Logic.GetGUIEngine().FadeIn(3f);
                Logic.SetLockInput(false);
                health = 100;
            });
            
        }

    }
    /// <summary>
    /// AnimatedControls reads and clears these flags in the next physics step, so each call acts
    /// for one step only.
    /// </summary>
    public void SetWalkForward(bool state) {
        walkForward = state;
    }
    public void SetWalkLeft(bool state) {
        walkLeft = state;
    }
    public void SetWalkRight(bool state) {
        walkRight = state;
    }
    private void DestroyOnDistance(float distance) {
        if (transform.position.y < distance) {
            Respawn();
        }      
    }
#endregion
}
