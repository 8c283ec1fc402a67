using UnityEngine;

public class CandySpawnInterface : ShapeParent {

	// Use this for initialization
	void Start () 
	{
		// Removing index 4 before index 3 keeps index 3 pointing at the same candy. Below level 10
		// three candy types remain, and below level 19 four remain.
		if(PlayerPrefs.GetInt("level") < 10)
		{
			availableCandies.RemoveAt(4);
			availableCandies.RemoveAt(3);
		}
		else if(PlayerPrefs.GetInt("level") < 19)
		{
			availableCandies.RemoveAt(4);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public GameObject GetCandy()
	{
		return SelectCandies();
	}
}
