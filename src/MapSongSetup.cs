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
	/// restarting is never reset, so only one restart is scheduled after the first stop.
	/// </summary>
	private void Init()
	{
		GetComponent<AudioSource> ().Play ();
	}
}
