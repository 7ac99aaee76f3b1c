/*
 * Shifts the material's main texture to a random offset within offsetX by offsetY, again every
 * manualTime/frequency seconds; the defaults give 1/24, about 0.042.
 */
using UnityEngine;
using System.Collections;

public class NoiseGenerator : MonoBehaviour {
	public float manualTime = 1.0f;
	public float frequency = 24;
	 
	public int offsetX = 10; 
	public int offsetY = 10; 

	IEnumerator Start () {
		float customtime = manualTime / frequency;
		yield return StartCoroutine("UpdateTexture",customtime);
	}
	 
	IEnumerator UpdateTexture(float waitTime) {
    while (true){
      // Random.value lies in 0..1, so each offset component ranges from 0 up to its offset
      // setting.
      var offset = new Vector2(offsetX*Random.value,offsetY*Random.value);
      renderer.material.SetTextureOffset("_MainTex",offset);
      yield return new WaitForSeconds(waitTime);
    }
  }
  
  	//Update is called every frame
	void Update () {
	}
}
