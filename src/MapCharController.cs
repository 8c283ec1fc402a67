using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

/// <summary>
/// Map screen controller: places the character at the player's level, slides the camera between
/// five stages of four levels each, and draws the IMGUI overlay.
/// </summary>
public class MapCharController : MonoBehaviour 
{ 
	public GUIStyle shopStyle;
	public GUIStyle purchaseButtonStyle;
	public GUIStyle helpButtonStyle;
	public GUIStyle achieveStyle;
	public GUIStyle leaderStyle;
	public GUIStyle fundsStyle;
	public GUIStyle loginStyle;
	public GUIStyle arrowButtonStyle;
	public Font font;
	private string tutorialText;
	public GameObject blackOut;

	public GameObject Cam;

	public GameObject ArrowUp;
	public GameObject ArrowDown;

	public GameObject One;
	public GameObject Two;
	public GameObject Three;
	public GameObject Four;
	public GameObject Five;

	private int level;
	/// <summary>
	/// A non-zero value overrides the saved level; zero means use PlayerPrefs.
	/// </summary>
	public int forcedLevel;
	private Vector3 currentLocation;
	private Vector3 nextLocation;
	private int funds;

	private bool closeTut = true;
	private bool moving;
	private int currentStage = 1;
	public float stageSlideSpeed = 1f;
	private Vector3 nextStage;
	public float speed = 1f;

	void Start ()
	{

		Time.timeScale = 1;

		// retrieve player variables and set the proper level for this player
		int highestCompleted = PlayerPrefs.GetInt("highestLevel", 1);
		funds = PlayerPrefs.GetInt("funds", 0);
		// The saved level is raised to at least the highest completed level so the character never
		// sits behind the player's progress.
		if(forcedLevel == 0)
		{
			level = PlayerPrefs.GetInt("level", 1);
			if(level < highestCompleted)
			{
				level = highestCompleted;
			}
		}
		else
		{
			level = forcedLevel;
		}
		// set the proper tutorial text for the current level (if any)
		if(level == 1)
		{
			tutorialText = "Tap on the nearest incomplete star to play the next level. Tap on any previously completed levels to replay them.";
			// Levels 1, 2 and 5 open the tip box on arrival; other levels only preload a random
			// tip for the help button.
			closeTut = false;
		}
		else if(level == 2)
		{
			tutorialText = "Try to get all GOLD bars by beating each level with more than 30 seconds remaining on the clock.";
			closeTut = false;
		}
		else if(level == 5)
		{
			tutorialText = "Hint: Replaying levels is a great way to build up additional funds for use in the SHOP!";
			closeTut = false;
		}
		else
		{
			PickRandTip();
		}

		// place the character in the appropriate level position
		currentLocation = GameObject.Find("LevelPositioner" + level).transform.position;
		transform.position = currentLocation;

		// position the camera at the appropriate stage (section of levels)
		if(level <= 4)
		{
			currentStage = 1;
			Cam.transform.position = GetLocation(1);
			SetActiveStageNumber("one");
			// Only the up arrow is hidden here; ArrowDown is left in its scene state until Move
			// changes it.
			ArrowUp.SetActive(false);
		}
		else if(level <= 8)
		{
			currentStage = 2;
			Cam.transform.position = GetLocation(2);
			SetActiveStageNumber("two");
		}
		else if(level <= 12)
		{
			currentStage = 3;
			Cam.transform.position = GetLocation(3);
			SetActiveStageNumber("three");
		}
		else if(level <= 16)
		{
			currentStage = 4;
			Cam.transform.position = GetLocation(4);
			SetActiveStageNumber("four");
		}
		else
		{
			currentStage = 5;
			Cam.transform.position = GetLocation(5);
			SetActiveStageNumber("five");
			ArrowDown.SetActive(false);
		}
	}

	void Update()
	{
		// Move the camera into the next stage
		if(moving)
		{
			float step = stageSlideSpeed * Time.deltaTime;
			// Z is pinned at -10 on both ends so the step only moves in X and Y and the camera
			// stays in front of the map.
			Cam.transform.position = Vector3.MoveTowards(new Vector3(Cam.transform.position.x, Cam.transform.position.y, -10f), new Vector3(nextStage.x, nextStage.y, -10f), step);
			// Exact float equality is reliable here because MoveTowards returns the target itself
			// once it is within one step.
			if(Cam.transform.position.x == nextStage.x)
			{
				if(Cam.transform.position.y == nextStage.y)
				{
					MovementComplete();
				}
			}
		}
	}

	// activates the proper level text to indicate what stage the user has selected
	private void SetActiveStageNumber(string stage)
	{
		One.SetActive(stage == "one");
		Two.SetActive(stage == "two");
		Three.SetActive(stage == "three");
		Four.SetActive(stage == "four");
		Five.SetActive(stage == "five");
	}

	// find a random tip for the tip text box
	private void PickRandTip()
	{
		// The int overload of Random.Range excludes the upper bound, so picker is 0, 1 or 2.
		int picker = Random.Range(0, 3);
		
		if(picker == 0)
		{
			tutorialText = "Tap on the nearest incomplete star to play the next level. Tap on any previously completed levels to replay them.";
		}
		else if(picker == 1)
		{
			tutorialText = "Try to get all GOLD bars by beating each level with more than 30 seconds remaining on the clock.";
		}
		else
		{
			tutorialText = "Hint: Replaying levels is a great way to build up additional funds for use in the SHOP!";
		}
	}

	// loads the main game scene
	public void LoadLevel()
	{
		SceneManager.LoadScene("MainGame");
	}

	// collects the camera location for a given stage
	private Vector3 GetLocation(int stage)
	{
		// Every stage shares X 10 and Z -10; only Y differs. Any stage number outside 1 to 4 maps
		// to stage 5.
		Vector3 loc;

		if(stage == 1)
		{
			loc = new Vector3(10, 0, -10);
		}
		else if(stage == 2)
		{
			loc = new Vector3(10, -11, -10);
		}
		else if(stage == 3)
		{
			loc = new Vector3(10, -22.5f, -10);
		}
		else if(stage == 4)
		{
			loc = new Vector3(10, -33.5f, -10);
		}
		else
		{
			loc = new Vector3(10, -44, -10);
		}
		return loc;
	}

	// set camera movement variables to prepare for a momvent to new location
	private void Move()
	{
		if(currentStage == 1)
		{
			nextStage = GetLocation(1);
			ArrowUp.SetActive(false);
			SetActiveStageNumber("one");
		}
		else if(currentStage == 2)
		{
			nextStage = GetLocation(2);
			ArrowUp.SetActive(true);
			SetActiveStageNumber("two");
		}
		else if(currentStage == 3)
		{
			nextStage = GetLocation(3);
			SetActiveStageNumber("three");
		}
		else if(currentStage == 4)
		{
			nextStage = GetLocation(4);
			// ArrowUp and ArrowDown are only toggled at the ends and next to them, relying on
			// stepping one stage at a time.
			ArrowDown.SetActive(true);
			SetActiveStageNumber("four");
		}
		else
		{
			nextStage = GetLocation(5);
			ArrowDown.SetActive(false);
			SetActiveStageNumber("five");
		}

		moving = true;
	}

	// finalizes the camera movement to a new location
	private void MovementComplete()
	{
		moving = false;
	}

	void OnGUI()
	{
		// establish style to be used
		GUI.skin.font = font;

		// establish scaling and depth based on the current screen resolution
		float ResY = Screen.height;
		float ResX = Screen.width;
		// The layout is authored for a 480 by 800 screen; the scale matrix stretches it, so a 960
		// by 1600 screen gets a ratio of 2 on both axes.
		float widthRatio = ResX / 480;
		float heightRatio = ResY / 800;
		
		Vector3 position = new Vector3(0, 0, 0);
		Quaternion rotation = Quaternion.Euler(0, 0, 0);
		Vector3 scale = new Vector3(widthRatio, heightRatio, 1);
		Matrix4x4 matrix = Matrix4x4.TRS(position, rotation, scale);
		GUI.matrix = matrix;
		GUI.depth = 2;

		// display the tip box when applicable
		if(!closeTut)
		{
			// The blackout stays up for as long as the tip box shows and is cleared only by Close.
			if(!blackOut.activeInHierarchy)
			{
				blackOut.SetActive(true);
			}
			GUI.Box (new Rect (30, 250, 420, 220), tutorialText, shopStyle);
			if(GUI.Button(new Rect((450 / 2) - 35, 800 - 230, 70, 50), "Close", purchaseButtonStyle))
			{
				blackOut.SetActive(false);
				closeTut = true;
			}
		}
		// only display the normal objects if there is no current map movement
		else if(!moving)
		{
			// this section creates the button display elements as long as the current stage is not the first or last
			if(currentStage > 1)
			{
				if(GUI.Button (new Rect(42, 15, 60, 140), "", arrowButtonStyle))
				{
					currentStage--;
					Move();
				}
			}
			if(currentStage < 5)
			{
				if(GUI.Button(new Rect(42, 800 - 150, 60, 140), "", arrowButtonStyle))
				{
					currentStage++;
					Move();
				}
			}
			
			// displays the player's current funds
			GUI.Box (new Rect (205, 112, 100, 60), "Funds:\n" + funds.ToString(), fundsStyle); 
			
			// primary button which displays the help tip icon
			if(GUI.Button(new Rect(450 - 20, 800 - 55, 40, 40), "", helpButtonStyle))
			{
				PickRandTip();
				closeTut = false;
			}

			// boost of achievements, leaderboards, and login elements depending on if the user is logged into Game Center
			if(!Social.Active.localUser.authenticated) // user not logged in
			{
				if(GUI.Button(new Rect(290, 800 - 55, 120, 40), "Log In", loginStyle)) // change to login button in user not already logged in
				{
					Social.localUser.Authenticate((bool success) =>
					                              {
						if (success)
						{
							// if any achievement remain unreported, attempt to report to Game Center
							if(PlayerPrefs.GetString("unreportedAchievements", " ") != " ")
							{
								Controller.reportMissedAchievements();
							}
						}
					});
				}
			}
			else // user is logged in to Game Center
			{
				// Provide access to the achievement features
				if(GUI.Button (new Rect(360, 800 - 55, 40, 40), "", achieveStyle)) // view achievements
				{
					Social.ShowAchievementsUI();
				}
			
				// Provide access to the leaderboard features
				if(GUI.Button(new Rect(290, 800 - 55, 40, 40), "", leaderStyle)) // view leaderboards for specific user
				{
					Social.ShowLeaderboardUI();
				}
			}
		}
		// if the player moves we just display the player funds element
		else
		{
			GUI.Box (new Rect (205, 112, 100, 60), "Funds:\n" + funds.ToString(), fundsStyle); 
		}
	}
}
