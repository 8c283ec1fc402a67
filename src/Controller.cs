/*
 * Holds the board's shared static state and the routines that clear candies from it. Candies
 * register themselves in gridPos and push tapped groups or ability targets into destroyList.
 * ClearList then destroys what qualifies, scores it and resets the ability flags. A locked candy
 * hit by a clear is held in lockedDestroyed and raises destroyingLocked; LockedDestroyed later
 * uses it as the centre of a random ability clear before destroying it. reportMissedAchievements
 * separately replays achievement and leaderboard reports queued in PlayerPrefs and requeues any
 * that fail.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using GooglePlayGames;

public class Controller : MonoBehaviour {

	/// <summary>
	/// One slot per cell, 17 rows of 10, indexed as row start plus column; null marks an empty
	/// cell.
	/// </summary>
	public static GameObject[] gridPos = new GameObject[170];
	/// <summary>
	/// Candies queued for the next ClearList call; that call empties the list before it returns.
	/// </summary>
	public static List<GameObject> destroyList = new List<GameObject>();

	/// <summary>
	/// While this is true, candies ignore taps; ClearList keeps it set while a locked candy waits
	/// for LockedDestroyed.
	/// </summary>
	public static bool deleting = false;
	public static bool paused = false;

	//Used to determine new starting position for start position
	public static float moveAmount = 0.5f;

	public static int numCandiesChained = 0; //Used for score calculations
	public static int actualNumCandiesChained = 0; //Used for health calculation

	public static bool levelComplete = false;
	public static bool gameOver = false;

	/// <summary>
	/// Each ability flag makes ClearList accept the list whatever its size and switches scoring to
	/// 20 per candy; ClearList resets all three.
	/// </summary>
	public static bool allForOneActive = false;
	public static bool plusClearActive = false;
	public static bool bombClearActive = false;

	/// <summary>
	/// Drag given to each candy's Rigidbody in CandiesScript.Start, and updated by SetDrag.
	/// </summary>
	public static float drag = 5;
	public static bool abilityUsed = false;

	/// <summary>
	/// Cached by ClearList and used by DestroyMe to reach the pop effect prefabs, so DestroyMe
	/// depends on ClearList having run first.
	/// </summary>
	private static GameObject candyInterface = null;
	/// <summary>
	/// The first locked candy reached by a clear; it is kept alive until LockedDestroyed uses it
	/// and destroys it.
	/// </summary>
	private static GameObject lockedDestroyed = null;
	/// <summary>
	/// True only during the clear that LockedDestroyed starts, so locked candies in that clear are
	/// dropped instead of held.
	/// </summary>
	private static bool lockedDestroyedCleared = false;
	public static bool destroyingLocked = false;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Each queued id sits in the string between dashes, for example "-3--6--6-". One-off ids are
	/// reported at full progress, and step ids are counted and sent as a single increment.
	/// </summary>
	public static void reportMissedAchievements()
	{
		string unreportedAchievements = PlayerPrefs.GetString("unreportedAchievements");
		string tempUnreported = string.Empty;

		//Report individual achievements
		//Maiden (level 1)
		if(unreportedAchievements.Contains("-1-"))
		{
			Social.ReportProgress("ACHIEVEMENT_ID_1", 100, (bool success) => {
				if(!success)
				{
					tempUnreported += "-1-";
				}
			});
		}
		
		//Military Private (level 5)
		if(unreportedAchievements.Contains("-2-"))
		{
			Social.ReportProgress("ACHIEVEMENT_ID_2", 100, (bool success) => {
				if(!success)
				{
					tempUnreported += "-2-";
				}
			});
		}
		
		//CEO (level 10)
		if(unreportedAchievements.Contains("-3-"))
		{
			Social.ReportProgress("ACHIEVEMENT_ID_3", 100, (bool success) => {
				if(!success)
				{
					tempUnreported += "-3-";
				}
			});
		}

		//Sensei (level 15)
		if(unreportedAchievements.Contains("-4-"))
		{
			Social.ReportProgress("ACHIEVEMENT_ID_4", 100, (bool success) => {
				if(!success)
				{
					tempUnreported += "-4-";
				}
			});
		}

		//Architect (level 20)
		if(unreportedAchievements.Contains("-5-"))
		{
			Social.ReportProgress("ACHIEVEMENT_ID_5", 100, (bool success) => {
				if(!success)
				{
					tempUnreported += "-5-";
				}
			});
		}

		//All business (more than 120 seconds left)
		if(unreportedAchievements.Contains("-8-"))
		{
			Social.ReportProgress("ACHIEVEMENT_ID_8", 100, (bool success) => {
				if(!success)
				{
					tempUnreported += "-8-";
				}
			});
		}
		
		//Money bags
		if(unreportedAchievements.Contains("-14-"))
		{
			Social.ReportProgress("ACHIEVEMENT_ID_14", 100, (bool success) => {
				if(!success)
				{
					tempUnreported += "-14-";
				}
			});
		}
		
		//Reach
		if(unreportedAchievements.Contains("-15-"))
		{
			Social.ReportProgress("ACHIEVEMENT_ID_15", 100, (bool success) => {
				if(!success)
				{
					tempUnreported += "-15-";
				}
			});
		}
		
		//Tycoon
		if(unreportedAchievements.Contains("-16-"))
		{
			Social.ReportProgress("ACHIEVEMENT_ID_16", 100, (bool success) => {
				if(!success)
				{
					tempUnreported += "-16-";
				}
			});
		}
		
		//Level leaderboard
		if(unreportedAchievements.Contains("-17-"))
		{
			int totalPoints = PlayerPrefs.GetInt("leaderboard1");
			Social.ReportScore(totalPoints, "LEADERBOARD_ID_1", (bool success) => {
				if(!success)
				{
					tempUnreported += "-17-";
				}
			});
		}
		
		//Time-left leaderboard
		if(unreportedAchievements.Contains("-18-"))
		{
			//Gets the time left, in hundredths of a second, that was stored with the id
			long highScore = PlayerPrefs.GetInt("leaderboard2");
			Social.ReportScore(highScore, "LEADERBOARD_ID_2", (bool success) => {
				if(!success)
				{
					tempUnreported += "-18-";
				}
			});
		}
		
		//Handle Steps
		//Silver medals
		if(unreportedAchievements.Contains("-6-"))
		{
			//Finds out how many times the id was queued
			int steps = 0;
			// For "-6--6-", the second search starts one past the first match and finds the other,
			// giving 2 steps.
			int index = unreportedAchievements.IndexOf("-6-");
			while(index >= 0)
			{
				steps++;
				index = unreportedAchievements.IndexOf("-6-", index+1);
			}
			
			((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_6", steps, (bool success) => {
				if(!success)
				{
					// A failed increment requeues the same number of copies, so no step is lost
					// before the next attempt.
					tempUnreported += string.Concat(Enumerable.Repeat("-6-", steps));
				}
			});
		}

		//Gold medals
		if(unreportedAchievements.Contains("-7-"))
		{
			//Finds out how many times the id was queued
			int steps = 0;
			int index = unreportedAchievements.IndexOf("-7-");
			while(index >= 0)
			{
				steps++;
				index = unreportedAchievements.IndexOf("-7-", index+1);
			}
			
			((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_7", steps, (bool success) => {
				if(!success)
				{
					tempUnreported += string.Concat(Enumerable.Repeat("-7-", steps));
				}
			});
		}
		
		//First-try wins (first tier)
		if(unreportedAchievements.Contains("-9-"))
		{
			//Finds out how many times the id was queued
			int steps = 0;
			int index = unreportedAchievements.IndexOf("-9-");
			while(index >= 0)
			{
				steps++;
				index = unreportedAchievements.IndexOf("-9-", index+1);
			}

			((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_9", steps, (bool success) => {
				if(!success)
				{
					tempUnreported += string.Concat(Enumerable.Repeat("-9-", steps));
				}
			});
		}
		
		//First-try wins (second tier)
		if(unreportedAchievements.Contains("-10-"))
		{
			//Finds out how many times the id was queued
			int steps = 0;
			int index = unreportedAchievements.IndexOf("-10-");
			while(index >= 0)
			{
				steps++;
				index = unreportedAchievements.IndexOf("-10-", index+1);
			}
			
			((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_10", steps, (bool success) => {
				if(!success)
				{
					tempUnreported += string.Concat(Enumerable.Repeat("-10-", steps));
				}
			});
		}
		
		//First-try wins (third tier)
		if(unreportedAchievements.Contains("-11-"))
		{
			//Finds out how many times the id was queued
			int steps = 0;
			int index = unreportedAchievements.IndexOf("-11-");
			while(index >= 0)
			{
				steps++;
				index = unreportedAchievements.IndexOf("-11-", index+1);
			}
			
			((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_11", steps, (bool success) => {
				if(!success)
				{
					tempUnreported += string.Concat(Enumerable.Repeat("-11-", steps));
				}
			});
		}
		
		//First-try wins (fourth tier)
		if(unreportedAchievements.Contains("-12-"))
		{
			//Finds out how many times the id was queued
			int steps = 0;
			int index = unreportedAchievements.IndexOf("-12-");
			while(index >= 0)
			{
				steps++;
				index = unreportedAchievements.IndexOf("-12-", index+1);
			}
			
			((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_12", steps, (bool success) => {
				if(!success)
				{
					tempUnreported += string.Concat(Enumerable.Repeat("-12-", steps));
				}
			});
		}
		
		//Levels beaten without abilities
		if(unreportedAchievements.Contains("-13-"))
		{
			//Finds out how many times the id was queued
			int steps = 0;
			int index = unreportedAchievements.IndexOf("-13-");
			while(index >= 0)
			{
				steps++;
				index = unreportedAchievements.IndexOf("-13-", index+1);
			}
			
			((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_13", steps, (bool success) => {
				if(!success)
				{
					tempUnreported += string.Concat(Enumerable.Repeat("-13-", steps));
				}
			});
		}

		// The callbacks add failed ids to tempUnreported; what failed is stored back, or " " (no
		// unreported achievements) when nothing did.
		PlayerPrefs.SetString("unreportedAchievements", tempUnreported != string.Empty ? tempUnreported : " ");
	}

	public static float SetDrag()
	{
		//6.5 (level 1-10) -4.5 (level 21 +)
		int level = PlayerPrefs.GetInt("level");
		// Drag falls by 0.1 per level, so level 12 gives 5.3; level 25 would give 4.0 and is
		// raised to the 4.5 floor.
		float theDrag = 6.5f - (level/10.0f);

		if(theDrag < 4.5f)
		{
			theDrag = 4.5f;
		}
		
		// Stores the value in drag, which candies read when they start.
		drag = theDrag;

		return theDrag;
	}

	/// <summary>
	/// Queues every grid candy that has the tapped candy's name, the tapped one included, then
	/// clears them all at once.
	/// </summary>
	public static void CreateAllForOneList(GameObject candy)
	{
		Camera.main.GetComponent<CameraShake>().MultiCrush();
		// Setting the flag here makes ClearList accept the list and score it as an ability clear,
		// including when LockedDestroyed is the caller.
		allForOneActive = true;
		deleting = true;
		//destroy all like color candies
		for(int i = 0; i < gridPos.Length; i++)
		{
			if(gridPos[i] != null && candy.name == gridPos[i].name)
			{
				destroyList.Add(gridPos[i]);
			}
		}

		ClearList();
	}

	/// <summary>
	/// Queues every grid candy that shares the tapped candy's column (XPos) or row
	/// (positionNumber), which includes the tapped candy itself.
	/// </summary>
	public static void CreatePlusClearList(GameObject candy)
	{
		GameObject.Find ("Laser").GetComponent<AudioSource>().Play();
		plusClearActive = true;
		deleting = true;
		//destroy row and column of that "just pressed" candy
		for(int i = 0; i < gridPos.Length; i++)
		{
			if(gridPos[i] != null)
			{
				if(candy.GetComponent<CandiesScript>().XPos == gridPos[i].GetComponent<CandiesScript>().XPos ||
				   candy.GetComponent<CandiesScript>().positionNumber == gridPos[i].GetComponent<CandiesScript>().positionNumber)
				{
					destroyList.Add(gridPos[i]);
				}
			}
		}

		ClearList();
	}

	/// <summary>
	/// Queues the tapped cell and up to eight neighbours; the column and row guards drop cells
	/// beyond the board edges. For cell 45, that is 34, 35, 36, 44, 45, 46, 54, 55 and 56.
	/// </summary>
	public static void CreateBombClearList(GameObject candy)
	{
		Camera.main.GetComponent<CameraShake>().Shake();
		GameObject.Find ("Explode").GetComponent<AudioSource>().Play();
		bombClearActive = true;
		deleting = true;
		//destroy 3x3 square with that candy at it's center
		int numPos = candy.GetComponent<CandiesScript>().myGridPos;
		// Outside column 9, the right-hand column is added: +1 beside, +11 above and -9 below.
		if(numPos%10 != 9)
		{
			if(gridPos[numPos+1] != null)
			{
				destroyList.Add(gridPos[numPos+1]);
			}
			
			if(numPos < 160 && gridPos[numPos+11] != null)
			{
				destroyList.Add(gridPos[numPos+11]);
			}
			
			if(numPos > 9 && gridPos[numPos-9] != null)
			{
				destroyList.Add(gridPos[numPos-9]);
			}
		}

		// Outside column 0, the left-hand column is added: -1 beside, +9 above and -11 below.
		if(numPos%10 != 0)
		{
			if(gridPos[numPos-1] != null)
			{
				destroyList.Add(gridPos[numPos-1]);
			}
			
			if(numPos < 160 && gridPos[numPos+9] != null)
			{
				destroyList.Add(gridPos[numPos+9]);
			}
			
			if(numPos > 9 && gridPos[numPos-11] != null)
			{
				destroyList.Add(gridPos[numPos-11]);
			}
		}

		if(numPos < 160 && gridPos[numPos+10] != null)
		{
			destroyList.Add(gridPos[numPos+10]);
		}
		
		if(numPos > 9 && gridPos[numPos-10] != null)
		{
			destroyList.Add(gridPos[numPos-10]);
		}

		destroyList.Add(gridPos[numPos]);

		ClearList();
	}

	/// <summary>
	/// Picks a random ability centred on the held locked candy: rolls 0-3 give the plus clear
	/// (40%), 4-7 the bomb (40%), and 8-9 all of the same kind (20%).
	/// </summary>
	public static void LockedDestroyed()
	{
		// Raised during the nested ClearList, so locked candies in this clear are dropped rather
		// than becoming a new lockedDestroyed.
		lockedDestroyedCleared = true;
		//decide on what power to create
		int powerRoll = Random.Range(0, 10);
		if(powerRoll < 4)
		{
			//+ shape
			CreatePlusClearList(lockedDestroyed);
		}
		else if(powerRoll < 8)
		{
			//3x3 block
			CreateBombClearList(lockedDestroyed);
		}
		else
		{
			//all of same kind
			CreateAllForOneList(lockedDestroyed);
		}

		lockedDestroyedCleared = false;
		// ClearList skipped this candy while lockedDestroyedCleared was set, so its slot is
		// emptied and the candy is destroyed here.
		gridPos[lockedDestroyed.GetComponent<CandiesScript>().myGridPos] = null;
		destroyingLocked = false;
		DestroyMe(lockedDestroyed);
	}

	/// <summary>
	/// Destroys the queued candies when an ability is active or at least three are queued, and
	/// scores them; otherwise it unmarks them so they can be tapped again.
	/// </summary>
	public static void ClearList()
	{
		//Destroys all chained shapes if there are 3 or more
		if(plusClearActive || bombClearActive || allForOneActive || destroyList.Count >= 3)
		{
			GameObject.Find ("AudioPlayer").transform.Find("CandyCrushed").GetComponent<AudioSource>().Play();
			candyInterface = GameObject.FindGameObjectWithTag("candyInterface");
			// actualNumCandiesChained counts every queued entry, while numCandiesChained counts
			// only those found in the grid, plus 15 for each locked candy.
			actualNumCandiesChained = destroyList.Count;
			numCandiesChained = 0;
			
			// Only queued objects that still occupy a grid slot are processed; the inner loop
			// finds each slot's entry in destroyList.
			for(int i = 0; i < gridPos.Length; i++)
			{
				for(int j = 0; j < destroyList.Count; j++)
				{
					if(gridPos[i] == destroyList[j])
					{
						if(destroyList[j] != null && destroyList[j].transform.childCount == 0)
						{
							gridPos[i] = null;
							numCandiesChained++;
							DestroyMe(destroyList[j]);
						}
						else if(lockedDestroyedCleared == false)
						{
							// Locked candies, those with children, add 15 each; the first one
							// found is held in lockedDestroyed for LockedDestroyed, and later ones
							// are destroyed at once.
							numCandiesChained += 15;
							
							if(lockedDestroyed == null)
							{
								lockedDestroyed = destroyList[j];
							}
							else
							{
								DestroyMe(destroyList[j]);
							}
						}
						else
						{
							// During the clear started by LockedDestroyed, locked entries are
							// dropped from the list and left in place.
							destroyList[j] = null;
						}
					}
				}
			}
			
			//CandyCrushed
			if(allForOneActive || bombClearActive || plusClearActive)
			{
				candyInterface.GetComponent<ScoreKeeperAndMenu>().GainPoints(numCandiesChained*20);
			}
			else
			{
				// A normal match of n candies scores (n-2)*15, so 4 candies give 30; ability
				// clears give 20 per candy.
				candyInterface.GetComponent<ScoreKeeperAndMenu>().GainPoints((numCandiesChained-2)*15);
			}
			
			allForOneActive = false;
			bombClearActive = false;
			plusClearActive = false;

			//Bonus Stuffs
			if(numCandiesChained > 50)
			{
				// Bonus tiers use the same count; for example, 12 candies fall in the over-10 tier
				// and add (12-5)*15 = 105.
				candyInterface.GetComponent<ScoreKeeperAndMenu>().GainBonusPoints((numCandiesChained-5)*40);
			}
			else if(numCandiesChained > 25)
			{
				candyInterface.GetComponent<ScoreKeeperAndMenu>().GainBonusPoints((numCandiesChained-5)*30);
			}
			else if(numCandiesChained > 15)
			{
				candyInterface.GetComponent<ScoreKeeperAndMenu>().GainBonusPoints((numCandiesChained-5)*20);
			}
			else if(numCandiesChained > 10)
			{
				candyInterface.GetComponent<ScoreKeeperAndMenu>().GainBonusPoints((numCandiesChained-5)*15);
			}
			else if(numCandiesChained > 5)
			{
				candyInterface.GetComponent<ScoreKeeperAndMenu>().GainBonusPoints((numCandiesChained-5)*10);
			}

		}
		else
		{
			//Fixes selected candy that it doesn't destroy
			for(int i = 0; i < destroyList.Count; i++)
			{
				// With fewer than three matched, unmarking lets the flood fill include these
				// candies on a later tap.
				destroyList[i].GetComponent<CandiesScript>().hasBeenMarkedForDestroy = false;
			}
		}

		destroyList.Clear();
		deleting = false;

		// A held locked candy keeps input blocked and raises destroyingLocked until
		// LockedDestroyed handles it.
		if(lockedDestroyed != null && lockedDestroyedCleared == false)
		{
			deleting = true;
			destroyingLocked = true;
		}
	}


	/// <summary>
	/// Spawns the pop effect that matches the candy's clone name, using index 0 for any other name,
	/// then destroys the candy.
	/// </summary>
	static void DestroyMe(GameObject candy)
	{
		int colorNum = 0;
		if(candy.name == "Orange(Clone)")
		{
			colorNum = 0;
		}
		else if(candy.name == "Yellow(Clone)")
		{
			colorNum = 1;
		}
		else if(candy.name == "Pink(Clone)")
		{
			colorNum = 2;
		}
		else if(candy.name == "Green(Clone)")
		{
			colorNum = 3;
		}
		else if(candy.name == "Blue(Clone)")
		{
			colorNum = 4;
		}
		// candyInterface must already have been set by ClearList for this lookup to work.
		Instantiate(candyInterface.GetComponent<CandySpawnInterface>().candyPopEffects[colorNum], candy.transform.position, candy.transform.rotation);
		Destroy(candy);
	}
}
