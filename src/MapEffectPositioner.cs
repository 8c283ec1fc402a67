using UnityEngine;

public class MapEffectPositioner : MonoBehaviour 
{
	public GameObject Character;

	void Start () 
	{
	
	}

	// set the location of the character pointer effect to the character's transform
	void Update () 
	{
		// Copied every frame so the pointer effect follows the character.
		transform.position = Character.transform.position;
	}
}
