/*
 * Shakes the object by rocking its roll rotation every frame for half a second, and separately
 * plays a crush sound five times in quick succession.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	
	bool shaking;
	public float shakeIntensity = 1;
	Quaternion startRotation;
	int crushCount;
	
	void Start () {
	
	}
	
	void Update () {
		if (shaking){
			transform.Rotate(new Vector3(0, 0, shakeIntensity));
			// Flipping the sign each frame makes the object rock back and forth instead of
			// spinning; StopShake then restores the saved rotation.
			shakeIntensity *= -1;
		}
	}
	
	public void Shake(){
			// A shake already under way keeps the rotation it started from.
			if (!shaking){
				startRotation = transform.rotation;
			}
			shaking = true;
			Invoke ("StopShake", 0.5f);
	}
	
	void StopShake (){
		shaking = false;
		transform.rotation = startRotation;
	}
	
	public void MultiCrush(){
		crushCount = 0;
		Invoke ("MultiCrush2", .06f);
	}
	
	void MultiCrush2(){
		// Each call plays the sound once and schedules the next 0.06 seconds later until five
		// plays.
		if (crushCount < 5){
			crushCount ++;
			GameObject.Find ("CandyCrushed").GetComponent<AudioSource>().Play ();
			Invoke ("MultiCrush2", .06f);
		}
	}
}
