using UnityEngine;

public class LevelStarScript : MonoBehaviour {

	//Class used for the attributes of each locked level on the map scene
	//used to enlock the level for the player to play the level
	//can also show the status of this level, silver for completed level withour perfect score, golden for compeleted and perfect score
	//incomplted for locked level
	public int levelNumber;
	public GameObject goldBar;
	public GameObject silverBar;
	public GameObject complete;
	public GameObject incomplete;
	private int level;


	void Start () 
	{
		// The effective progress is the larger of the last played level and the highest reached,
		// with a minimum of 1, so level 1 is always playable.
		level = PlayerPrefs.GetInt ("level");
		int highestLevel = PlayerPrefs.GetInt ("highestLevel");
		if (level < highestLevel) {
			level = highestLevel;
		}
		if (level < 1) {
			level = 1;	
		}
		// A level counts as complete only when progress is strictly past it. The medal key uses
		// the object name, not levelNumber, and a missing key means silver.
		if (level > levelNumber) {
			complete.SetActive (true);
			incomplete.SetActive (false);
			string s = PlayerPrefs.GetString ("Level" + gameObject.name, "s");
			if (s == "s") {
				silverBar.SetActive (true);
			} else {
				goldBar.SetActive (true);
			}
		}
	}

	//Start the level that is clicked on
	void Update () 
	{
		// Clicks are ignored while the blackout overlay is active.
		if (!GameObject.Find("Character").GetComponent<MapCharController>().blackOut.activeInHierarchy) {
			if (Input.GetMouseButtonDown (0)) {
				RaycastHit hit;
				hit = new RaycastHit ();
				var ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (ray, out hit)) {
					if (hit.transform.Equals (transform)) {
						// A click opens the level if it is unlocked, including the current
						// frontier level. Progress is saved as highestLevel before "level" is
						// overwritten with the chosen one, so replaying an earlier level does not
						// lower the unlock.
						if (level >= levelNumber) {
							GameObject.Find ("MenuButton").GetComponent<AudioSource> ().Play ();
							Camera.main.GetComponent<AudioSource> ().Stop ();
							PlayerPrefs.SetInt ("highestLevel", level);
							PlayerPrefs.SetInt ("level", levelNumber);
							GameObject.Find ("Character").GetComponent<MapCharController> ().LoadLevel ();
						}
					}
				}
			}
		}
	}
}
