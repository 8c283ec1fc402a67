/*
 * Turns on one of five background objects when the scene starts, picked by the level number saved
 * in player preferences.
 */
using UnityEngine;

public class BGSelector : MonoBehaviour {

    public GameObject BG1;
	public GameObject BG2;
	public GameObject BG3;
	public GameObject BG4;
	public GameObject BG5;
	
	void Start () {
        int level = PlayerPrefs.GetInt("level");

        // A missing level key reads as 0 and shows BG1; level 6 shows BG2.
        if (level <= 4 ) BG1.SetActive(true);
        else if (level <= 8) BG2.SetActive(true);
        else if (level <= 12) BG3.SetActive(true);
        else if (level <= 16) BG4.SetActive(true);
        else BG5.SetActive(true);
	}
	
	void Update () {
	
	}
}
