using UnityEngine;

public class MapSongSetup : MonoBehaviour 
{
	
	private AudioSource music;

	void Start () 
	{
		music = GetComponent<AudioSource> ();
		Init ();
	}

	private bool restarting;

	// plays the song until it is over then starts it again
	void Update () 
	{
		// The restarting flag stops Update from queuing another Invoke on each frame during the
		// three-second gap.
		if(!music.isPlaying && !restarting)
		{
			restarting = true;
			Invoke("Init",3); 
		}
	}

	/// <summary>
	/// Plays the song and clears restarting, so that each stop schedules another restart.
	/// </summary>
	private void Init()
	{
		restarting = false;
		GetComponent<AudioSource> ().Play ();
	}
}
