/*
 * Turns this object about its local Y axis to face the first active marker in lightMarkers,
 * keeping its own X and Z rotation. When the active marker changes it keeps aiming at the old
 * target and schedules one Timer.Wait of 2000 that then adopts the new one.
 */
using UnityEngine;
using Syrinex;

public class LightMarkerEngine : MonoBehaviour {

    public GameObject[] lightMarkers;

    private Vector3 _target;
    private Vector3 _oldTarget;
    private Vector3 _oldRot;

    private bool newTarget = false;

	void Update () 
    {
        this._target = this.GetActualLightMark();

        if (this._target != this._oldTarget)
        {
            // newTarget keeps a second wait from being scheduled while one is pending.
            if (!this.newTarget)
            {
                Syrinex.Timer.Wait(2000, () => {
                    this._oldTarget = GetActualLightMark();
                    this.newTarget = false;
                });

                this.newTarget = true;
            }

            // Until the wait completes, the previous target is used.
            this._target = this._oldTarget;
            
        }

        // Zero means no active marker; a marker exactly at the origin is treated the same way.
        if (this._target != Vector3.zero)
        {
            this._oldRot = this.transform.localEulerAngles;

            this.transform.LookAt(this._target);

            // LookAt's yaw plus 180 turns the object's back toward the target, while the earlier X
            // and Z angles are put back.
            this.transform.localEulerAngles = new Vector3(this._oldRot.x, this.transform.localEulerAngles.y + 180, this._oldRot.z);
        }
    }

    Vector3 GetActualLightMark()
    {
        // Returns the first active marker in array order.
        if (this.lightMarkers.Length == 0)
        {
            return Vector3.zero;
        }

        foreach (GameObject m in this.lightMarkers)
        {
            if (m.activeSelf)
            {
                return m.transform.position;
            }
        }

        return Vector3.zero;
    }
}
