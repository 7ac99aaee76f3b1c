using UnityEngine;

/// <summary>
/// Third-person camera on the main camera: it circles the target at distance, turned by the mouse
/// while a mouse button is held, by the right stick and by the manual x of the cut-scenes. With
/// auto position or rotation off, or no target, the transform is left to the cut-scenes.
/// </summary>
public class CameraEngine : MonoBehaviour
{
    public Transform target;
    public float distance = 7f;

    // The point looked at sits this far above the target's position.
    public float height = 1.5f;

    public float minDistance = 3f;
    public float maxDistance = 12f;
    public float zoomStep = 0.5f;

    // Degrees per unit of mouse movement (and of the manual x) in one frame.
    public float mouseSpeed = 5f;
    // Degrees per second at full stick.
    public float stickSpeed = 120f;

    public float minPitch = -10f;
    public float maxPitch = 70f;

    Camera _camera;
    CameraShake _shake;

    float _yaw;
    float _pitch;
    float _manuelMouseX;

    float _fov;
    float _fovSpeed;

    bool _autoPosition = true;
    bool _autoRotate = true;
    bool _cameraAnimation = false;

    // Whether the last frame placed the camera; on the first frame after a cut-scene the orbit
    // takes up the view the cut-scene left.
    bool _following = false;

    void Start()
    {
        this._camera = this.GetComponent<Camera>();
        this._fov = this._camera.fieldOfView;
        this._fovSpeed = 1f;

        // The shake owns the local position while enabled, so it stays off until a shake starts.
        this._shake = this.GetComponent<CameraShake>();
        if (this._shake != null)
        {
            this._shake.enabled = false;
        }

        this.TakeAnglesFromView();
    }

    void LateUpdate()
    {
        this._camera.fieldOfView = Mathf.Lerp(this._camera.fieldOfView, this._fov, this._fovSpeed * Time.deltaTime);

        bool shaking = this._shake != null && this._shake.enabled;
        if (shaking && this._shake.shake <= 0)
        {
            this._shake.enabled = false;
            shaking = false;
        }

        if (this.target == null || (!this._autoPosition && !this._autoRotate))
        {
            this._following = false;
            return;
        }
        if (!this._following)
        {
            this.TakeAnglesFromView();
            this._following = true;
        }

        if (Syrinex.Input.GetButton("leftMouseButton") || Syrinex.Input.GetButton("rightMouseButton"))
        {
            this._yaw += Syrinex.Input.GetAxis("mouseX") * this.mouseSpeed;
            this._pitch -= Syrinex.Input.GetAxis("mouseY") * this.mouseSpeed;
        }
        this._yaw += Syrinex.Input.GetAxis("rightHorizontal") * this.stickSpeed * Time.deltaTime;
        this._pitch -= Syrinex.Input.GetAxis("rightVertical") * this.stickSpeed * Time.deltaTime;
        this._yaw += this._manuelMouseX * this.mouseSpeed;
        this._pitch = Mathf.Clamp(this._pitch, this.minPitch, this.maxPitch);

        Vector3 lookPoint = this.target.position + Vector3.up * this.height;

        // While shaking, CameraShake keeps the position; the camera still turns to the target.
        if (this._autoPosition && !shaking)
        {
            Quaternion orbit = Quaternion.Euler(this._pitch, this._yaw, 0);
            this.transform.position = lookPoint + orbit * new Vector3(0, 0, -this.distance);
        }
        if (this._autoRotate)
        {
            this.transform.LookAt(lookPoint);
        }
    }

    /// <summary>
    /// Yaw and pitch from the camera's present rotation, pitch read as -180..180 and clamped.
    /// </summary>
    void TakeAnglesFromView()
    {
        Vector3 angles = this.transform.eulerAngles;
        this._yaw = angles.y;
        this._pitch = Mathf.Clamp(angles.x > 180 ? angles.x - 360 : angles.x, this.minPitch, this.maxPitch);
    }

    /// <summary>
    /// Eases the field of view toward fov; speed is the share of the gap closed per second.
    /// </summary>
    public void SetFov(float fov, float speed)
    {
        this._fov = fov;
        this._fovSpeed = speed;
    }

    /// <summary>
    /// Shakes for the given seconds through CameraShake, which is turned off again once its time
    /// is used up.
    /// </summary>
    public void CameraShake(float amount, float seconds)
    {
        if (this._shake == null)
        {
            return;
        }
        this._shake.shakeAmount = amount;
        this._shake.shake = seconds;
        this._shake.enabled = true;
    }

    public void SetCameraAnimation(bool state)
    {
        this._cameraAnimation = state;
    }

    public bool IsCameraAnimationOn()
    {
        return this._cameraAnimation;
    }

    public void SetAutoPosition(bool state)
    {
        this._autoPosition = state;
    }

    public void SetAutoRotate(bool state)
    {
        this._autoRotate = state;
    }

    /// <summary>
    /// Turns the orbit by this much every frame, as a held mouse would, until set back to 0.
    /// </summary>
    public void SetManuelMouseX(float value)
    {
        this._manuelMouseX = value;
    }

    /// <summary>
    /// One step closer, not below minDistance.
    /// </summary>
    public void ZoomIn()
    {
        if (this.distance > this.minDistance)
        {
            this.distance = Mathf.Max(this.minDistance, this.distance - this.zoomStep);
        }
    }

    /// <summary>
    /// One step farther, not beyond maxDistance.
    /// </summary>
    public void ZoomOut()
    {
        if (this.distance < this.maxDistance)
        {
            this.distance = Mathf.Min(this.maxDistance, this.distance + this.zoomStep);
        }
    }

    public void SwitchPlayer(Transform player)
    {
        this.target = player;
    }
}
