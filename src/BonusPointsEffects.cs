/*
 * Hides its own object one second after its first update, then rearms so the object hides again
 * after being reactivated.
 */
using UnityEngine;

public class BonusPointsEffects : MonoBehaviour {
	
	bool awake = true;
	
	void Start () {
	
	}

    void Awake()
    {
    }
	
	void Update () {
		if (awake){
			awake = false;
			Invoke("DestroyMe", 1);
		}
	}
	
	void DestroyMe(){
		awake = true;
		gameObject.SetActive(false);
	}
}
