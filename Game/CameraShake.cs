/*
 * Shakes a transform around the local position it had when the component was enabled, for as long
 * as shake stays above zero, then snaps it back.
 */
using UnityEngine;

 public class CameraShake : MonoBehaviour
 {
       
      public  Transform camTransform;


      public float shakeAmount = 0.7f;

      public float decreaseFactor = 1.0f;

      public float shake;
        
      Vector3 originalPos;
 
     void Awake()
     {
           if (camTransform == null)
           {
               // With no transform assigned, the component shakes its own object.
               camTransform = GetComponent(typeof(Transform)) as Transform;
           }
     }
 
     void OnEnable()
     {
           originalPos = camTransform.localPosition;
     }
 
     void Update()
     {
           if (shake > 0)
           {
              camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
              // Shake counts down by decreaseFactor per second: shake 0.5 with factor 1.0 ends
              // after about half a second.
              shake -= Time.deltaTime  * decreaseFactor;
           }
           else
           {
              shake = 0f;
              camTransform.localPosition = originalPos;
           }
     }
}
