using UnityEngine;

public class CandyPopEffect : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Removes the pop effect one second after it spawns.
		Invoke ("DestroyMe", 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void DestroyMe()
	{
		Destroy(gameObject);
	}
}
