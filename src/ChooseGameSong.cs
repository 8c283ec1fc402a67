/*
 * Starts a randomly chosen background song and loops song2 between 24.5 and 70 seconds.
 */
using UnityEngine;

public class ChooseGameSong : MonoBehaviour {

	public AudioClip song1;
	public AudioClip song2;
	public AudioClip song3;

	// Use this for initialization
	void Start () 
	{
		// Integer Random.Range excludes 3, so song1 plays two times in three.
		int songChoice = Random.Range(0, 3);

		if(songChoice == 0 || songChoice == 2)
		{
			GetComponent<AudioSource>().clip = song1;
		}
		else if(songChoice == 1)
		{
			GetComponent<AudioSource>().clip = song2;
			GetComponent<AudioSource>().pitch = 1;
			GetComponent<AudioSource>().time = 24.5f;
		}

		GetComponent<AudioSource>().Play();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(GetComponent<AudioSource>().clip == song2 && GetComponent<AudioSource>().time > 70)
		{
			GetComponent<AudioSource>().time = 24.5f;
		}
	}
}
