/*
 * Runs a single level of the block-clearing game. Start loads the level number, ability counts and
 * funds from PlayerPrefs, then sets the level's point goal and a countdown. CompleteLevel ends the
 * level once the points reach the goal and every required candy is gone. Completion saves stars,
 * funds and ability counts, then either reports achievements and leaderboard scores to the social
 * platform or queues them in PlayerPrefs for later. OnGUI draws the whole interface each frame in
 * a 480 by 800 reference layout and drives the pause menu, shop, ability toggles and tutorial
 * slides. Pausing sets Time.timeScale to 0.0001, and static flags on Controller share the
 * completion, game-over, pause and ability state with other scripts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using GooglePlayGames;

public class ScoreKeeperAndMenu : MonoBehaviour {

	/// <summary>
	/// Inspector-editable test override; a forceLevelTo of 0 means the saved level is used instead.
	/// </summary>
	[Serializable]
	public class TestingSettings {
		public int forceLevelTo = 0;
	}

	public TestingSettings testingSettings;

	/// <summary>
	/// After CompleteLevel this already holds the next level, which OnGUI allows for when it shows
	/// the level number.
	/// </summary>
	private int level = 1;
	private int numPoints = 0;
	/// <summary>
	/// The point goal, set from LevelDesigns in Start.
	/// </summary>
	private int levelPointsMax = 0;
	/// <summary>
	/// Seconds per level; Start multiplies it by the level and caps the result at 240.
	/// </summary>
	private float timer = 50.0f;
	/// <summary>
	/// gotBonusPoints shows the bonus banner, and called stops more than one RemoveBonusText from
	/// being scheduled at a time; RemoveBonusText clears both.
	/// </summary>
	private bool gotBonusPoints = false;
    private bool called = false;
	private int bonusPoints = 0;
	public Font font;
	public GUIStyle titleStyle;
	public GUIStyle menuStyle;
    public GUIStyle muteStyle;
	public GUIStyle scoreStyle;
	public GUIStyle timerStyle;
	public GUIStyle bonusStyle;
	public GUIStyle completeStyle;
    public GUIStyle gameCompleteStyle;
	public GUIStyle continueStyle;
    public GUIStyle pauseButtonStyle;
    public Texture2D abilityHighlight;
    public Texture2D soundOn;
    public Texture2D soundOff;

    public GUIStyle allForOneStyle;
	public GUIStyle plusClearStyle;
	public GUIStyle bombClearStyle;
	public GUIStyle shopButtonStyle;
    public GUIStyle shopStyle;
    public GUIStyle fundsStyle;
    public GUIStyle purchaseButtonStyle;
    public GameObject grayOut;
    public GameObject blackOut;
    public GameObject abilityBG;
    public GameObject rockSquare;
    public ShapeSpawner spawner;
    public GameObject Cookie;
    public GameObject title;
    public GameObject bonusPointsEffect;
    public GameObject shopHighlight1;
    public GameObject shopHighlight2;

    /// <summary>
    /// While showTutorial is set, OnGUI draws the slides and holds time nearly stopped.
    /// </summary>
    bool showTutorial = false;
	bool shown = false;
	public GameObject Tut_1;
	public GameObject Tut_2;
	public GameObject Tut_3;
	public GameObject Tut_4;
	public GameObject Tut_5;
	public GameObject Tut_6;
	public GameObject Tut_7;
	public GameObject Tut_8;
	public GameObject Tut_BG;
	/// <summary>
	/// tutorialLastSlide swaps the tutorial buttons to Done and Back; tutButtonPressed marks a
	/// tutorial opened from the pause menu.
	/// </summary>
	bool tutorialLastSlide = false;
	bool tutButtonPressed = false;

	/// <summary>
	/// Objects that must all be destroyed before the level can finish; being non-serialized, it
	/// starts empty on each load.
	/// </summary>
	[System.NonSerialized]
	public List<GameObject> requiredCandiesForWin = new List<GameObject>();


	// Pause stuff
	bool inShop = false;
	bool inMenu = false;

	/// <summary>
	/// The shop selection: "afo", "plus", "bomb", "" for none, or "no funds" right after a purchase
	/// attempt.
	/// </summary>
	string buttonClicked = "bomb";
	int numAllForOnes = 0;
	int numPluses = 0;
	int numBombs = 0;
	string description = "";

	/// <summary>
	/// The in-memory balance; shop purchases change it only here, and it reaches PlayerPrefs when
	/// CompleteLevel stores funds plus 100.
	/// </summary>
	int funds = 0;

	bool showAbilityDescription = false;

	/// <summary>
	/// Index of the current tutorial slide, 0 to 7 for Tut_1 to Tut_8.
	/// </summary>
	int tutorial = 0;

	// Use this for initialization
	void Start () {
		PlayerPrefs.SetString("canContinue", "true");
		// Time is held at 0.0001 until the level checks below decide whether a tutorial is due.
		Time.timeScale = 0.0001F;
		if(testingSettings.forceLevelTo == 0) {
			level = PlayerPrefs.GetInt("level",1);
		} else {
			level = testingSettings.forceLevelTo;
		}

		funds = PlayerPrefs.GetInt ("funds", 0);

		numAllForOnes = PlayerPrefs.GetInt("numAllForOnes",0);
		numPluses = PlayerPrefs.GetInt("numPluses",0);
		numBombs = PlayerPrefs.GetInt("numBombs",0);


		// A stored level below 1 is raised to 1, which also triggers the first tutorial.
		if(level < 1) {
			level = 1;
		}
		// Levels 1, 6 and 15 open a tutorial at slide 0, 5 and 7 and leave time nearly stopped;
		// every other level runs at normal speed.
		if(level == 1) {
			showTutorial = true;
		}
		if(level == 6) {
			showTutorial = true;
			tutorial = 5;
		}
		if(level == 15) {
			showTutorial = true;
			tutorial = 7;
		}
		if(level != 1 && level != 6 && level != 15) {
			Time.timeScale = 1F;
		}

		levelPointsMax = 0;
		// Example: level 3 gives 150 seconds and level 4 gives 200, while level 5 would give 250
		// and is capped at 240.
		timer = timer * level;
		if(timer > 240.0f) {
			timer = 240.0f;
		}
		// Requires a LevelDesigns component on the same object; its return value becomes the point
		// goal.
		levelPointsMax = GetComponent<LevelDesigns>().CheckLevelDesign(level);
        // The flag reads "true" on the first load of a level only, and "false" from the second
        // load on; the first-try achievement reads it for the level just completed.
        if(PlayerPrefs.GetString("lvl" + level + "FirstTry") != "") {
            PlayerPrefs.SetString("lvl" + level + "FirstTry","false");
        } else {
            PlayerPrefs.SetString("lvl" + level + "FirstTry","true");
        }
	}
	
	// Update is called once per frame
	void Update () {
		// The countdown runs only during play; reaching zero sets the shared game-over flag, which
		// also stops it.
		if(!Controller.levelComplete && !Controller.gameOver) {
			timer -= Time.deltaTime;
			if(timer <= 0) {
				Controller.gameOver = true;
			}
		}

		// Schedules the banner's removal once per bonus; the delay is two seconds multiplied by
		// the current time scale.
		if(gotBonusPoints && !Controller.levelComplete && !called) {
            called = true;
			Invoke("RemoveBonusText", 2.0f * Time.timeScale);
		}

		// Hides the shop highlights whenever the shop is closed; OnGUI turns them on while it is
		// open.
		if(!inShop && shopHighlight1.activeInHierarchy) {
			shopHighlight1.SetActive(false);
			shopHighlight2.SetActive(false);
		}
	}

	/// <summary>
	/// A destroyed cookie is worth a fixed 200 bonus points, which count toward the goal.
	/// </summary>
	public void cookieDestroyed() {
		GainBonusPoints(200);
        
	}

    public int GetLevel() {
        return level;
    }

	/// <summary>
	/// Clearing called lets the next bonus schedule its own removal.
	/// </summary>
	public void RemoveBonusText() {
		gotBonusPoints = false;
        called = false;
	}
	
	/// <summary>
	/// Reaching the goal only tries to finish: if required candies remain, CompleteLevel does
	/// nothing, and each later gain tries again. Example: with a goal of 500 and 480 points,
	/// gaining 30 gives 510 and calls CompleteLevel.
	/// </summary>
	public void GainPoints(int points) {
		numPoints += points;
		if(numPoints >= levelPointsMax) {
			CompleteLevel();
		}
	}

	/// <summary>
	/// Besides scoring, plays the bonus effect and sound and stores the amount for the banner,
	/// which shows only the latest bonus. Needs an object named AudioPlayer with a BonusPoints
	/// child that holds an AudioSource.
	/// </summary>
	public void GainBonusPoints(int points) {
        bonusPointsEffect.SetActive(true);
        GameObject.Find("AudioPlayer").transform.Find("BonusPoints").GetComponent<AudioSource>().Play();
		gotBonusPoints = true;
		bonusPoints = points;
		numPoints += points;
		if(numPoints >= levelPointsMax) {
			CompleteLevel();
		}
	}

	/// <summary>
	/// Finishes the level only when every entry in requiredCandiesForWin has been destroyed (Unity
	/// reports destroyed objects as null); an empty list counts as complete. Once the level is
	/// complete, a further call (such as a chain's bonus after its points) does nothing.
	/// </summary>
	void CompleteLevel() {
		// Starting from the negated shared flag is what makes a repeat call after completion do
		// nothing.
		bool complete = !Controller.levelComplete;
		for (int i = 0; i < requiredCandiesForWin.Count; i++) {
			if(requiredCandiesForWin[i] != null) {
				complete = false;
			}
		}
		if(complete) {
			// Example: finishing with 45 seconds left stores "g", and with 20 left stores "s"
			// unless the level already has "g", so a star never drops from gold to silver.
			if(timer > 30.0F) {
				PlayerPrefs.SetString("LevelStar"+level,"g");
			} else {
				if(PlayerPrefs.GetString("LevelStar"+level) != "g") {
					PlayerPrefs.SetString("LevelStar"+level,"s");
				}
			}
			// The reward is written from the in-memory balance, so any shop spending this session
			// is saved with it.
			PlayerPrefs.SetInt("funds", funds + 100);
			// With autoLogin on, achievements go to the platform, after a sign-in attempt if one
			// is needed; otherwise they are queued.
			if(PlayerPrefs.GetString("autoLogin") == "true") {
				if(!Social.Active.localUser.authenticated) {
					int completedLevel = level;
					Social.localUser.Authenticate((bool success) => {
						// The answer may come after level is raised below, so the completed level
						// is put back while the achievements are checked.
						int currentLevel = level;
						level = completedLevel;
						if (success) {
							CompleteAchievements(); //Achievements earned after login succeeds
						} else {
							SaveAchievements(); //Achievements are saved for later reporting
						}
						level = currentLevel;
					});
				} else {
					CompleteAchievements(); //Achievements reported when already logged in
				}
			} else {
				SaveAchievements(); //Achievements are saved for later reporting
			}
			// Level is raised after the achievements are checked for the completed level.
			level++;
			// The ability counts are saved with the new level, which keeps purchases and uses made
			// during this level.
			PlayerPrefs.SetInt("level",level);
			PlayerPrefs.SetInt("numAllForOnes", numAllForOnes);
			PlayerPrefs.SetInt("numPluses", numPluses);
			PlayerPrefs.SetInt("numBombs",numBombs);
			// This stops the countdown in Update and makes OnGUI show the completion screen.
			Controller.levelComplete = true;
			GameObject.Find("AudioPlayer").transform.Find("LevelComplete").GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Reports what the just-finished level earned, while level still holds the completed level;
	/// each failed report queues its id through SaveAchievement for a later attempt.
	/// </summary>
	void CompleteAchievements() {
		// Milestone achievements unlock outright when levels 1, 5, 10, 15 and 20 are completed.
		if(level == 1) { //Maiden
			Social.ReportProgress("ACHIEVEMENT_ID_1",100.0,(bool success) => {
				if(!success) {
					SaveAchievement("-1-");
				}
			});
		} else if(level == 5) { //Military Private
			Social.ReportProgress("ACHIEVEMENT_ID_2",100.0,(bool success) => {
				if(!success) {
					SaveAchievement("-2-");
				}
			});
		} else if(level == 10) { //CEO
			Social.ReportProgress("ACHIEVEMENT_ID_3",100.0,(bool success) => {
				if(!success) {
					SaveAchievement("-3-");
				}
			});
		} else if(level == 15) { //Sensei
			Social.ReportProgress("ACHIEVEMENT_ID_4",100.0,(bool success) => {
				if(!success) {
					SaveAchievement("-4-");
				}
			});
		} else if(level == 20) { //Architect
			Social.ReportProgress("ACHIEVEMENT_ID_5",100.0,(bool success) => {
				if(!success) {
					SaveAchievement("-5-");
				}
			});
		}

		// Finishing with more than 120 seconds left unlocks this one.
		if(timer > 120.0F) { //All business
			Social.ReportProgress("ACHIEVEMENT_ID_8",100.0,(bool success) => {
				if(!success) {
					SaveAchievement("-8-");
				}
			});
		}
		// Gold and silver counts persist in PlayerPrefs and are raised before the check, so only
		// the first three of each advance the incremental achievement; the fourth gold makes 4,
		// which fails the test.
		if(timer > 30.0F) {
			int numGolds = PlayerPrefs.GetInt("numGolds",0);
			numGolds++;
			PlayerPrefs.SetInt("numGolds",numGolds);
			// Incremental progress uses IncrementAchievement, which needs Social.Active cast to
			// PlayGamesPlatform.
			if(numGolds < 4) {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_7", 1, (bool success) => {
					if(!success) {
						SaveAchievement("-7-");
					}
				});
			}
		} else {
			int numSilvers = PlayerPrefs.GetInt("numSilvers",0);
			numSilvers++;
			PlayerPrefs.SetInt("numSilvers",numSilvers);
			if(numSilvers < 4) {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_6", 1, (bool success) => {
					if(!success) {
						SaveAchievement("-6-");
					}
				});
			}
		}
        // A first-try win advances up to four incremental achievements in tiers. Wins 1 to 5
        // advance ids 9 to 12, wins 6 to 10 advance ids 10 to 12, wins 11 to 15 advance ids 11 and
        // 12, and later wins advance only id 12. Example: the seventh first-try win advances
        // three.
        if(PlayerPrefs.GetString("lvl" + level + "FirstTry") == "true") {
            int numFirstTryWins = PlayerPrefs.GetInt("numFirstTryWins",0);
            numFirstTryWins++;
            PlayerPrefs.SetInt("numFirstTryWins",numFirstTryWins);
            if(numFirstTryWins <= 5) {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_9", 1, (bool success) => {
                    if(!success) {
                        SaveAchievement("-9-");
                    }
                });
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_10", 1, (bool success) => {
                    if(!success) {
                        SaveAchievement("-10-");
                    }
                });
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_11", 1, (bool success) => {
                    if(!success) {
                        SaveAchievement("-11-");
                    }
                });
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_12", 1, (bool success) => {
                    if(!success) {
                        SaveAchievement("-12-");
                    }
                });
            } else if(numFirstTryWins <= 10) {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_10", 1, (bool success) => {
                    if(!success) {
                        SaveAchievement("-10-");
                    }
                });
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_11", 1, (bool success) => {
                    if(!success) {
                        SaveAchievement("-11-");
                    }
                });
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_12", 1, (bool success) => {
                    if(!success) {
                        SaveAchievement("-12-");
                    }
                });
            } else if(numFirstTryWins <= 15) {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_11", 1, (bool success) => {
                    if(!success) {
                        SaveAchievement("-11-");
                    }
                });
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_12", 1, (bool success) => {
                    if(!success) {
                        SaveAchievement("-12-");
                    }
                });
            } else {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_12", 1, (bool success) => {
                    if(!success) {
                        SaveAchievement("-12-");
                    }
                });
            }
        }
        // A per-level flag makes a level beaten without abilities count once toward this
        // achievement, however often it is replayed.
        if(!Controller.abilityUsed) {
			if(PlayerPrefs.GetString("lvl"+level+"NoAbilities") != "true") {
				PlayerPrefs.SetString("lvl"+level+"NoAbilities","true");
				int numNoAb = PlayerPrefs.GetInt("numBeatenWithoutAbilities",0);
				numNoAb++;
				PlayerPrefs.SetInt("numBeatenWithoutAbilities", numNoAb);
                ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_13", 1, (bool success) => {
					if(!success) {
						SaveAchievement("-13-");
					}
				});
			}
		} else {
			// Clearing the flag here keeps an ability used on this level from affecting the next
			// level's check.
			Controller.abilityUsed = false;
		}

		// The balance after the level's reward of 100 is compared, so the achievement is reported
		// whenever it has reached that amount, however it got there.
		if(funds + 100 >= 1000) { //Money bags
			Social.ReportProgress("ACHIEVEMENT_ID_14",100.0,(bool success) => {
				if(!success) {
					SaveAchievement("-14-");
				}
			});
		}
		if(funds + 100 >= 5000) { //Reach
			Social.ReportProgress("ACHIEVEMENT_ID_15",100.0,(bool success) => {
				if(!success) {
					SaveAchievement("-15-");
				}
			});
		}
		if(funds + 100 >= 10000) { //Tycoon
			Social.ReportProgress("ACHIEVEMENT_ID_16",100.0,(bool success) => {
				if(!success) {
					SaveAchievement("-16-");
				}
			});
		}

		// Leaderboard 1 takes the completed level number; a failed report also stores that value.
		Social.ReportScore(level, "LEADERBOARD_ID_1", (bool success) => {
			if(!success) {
				SaveAchievement("-17-");
				PlayerPrefs.SetInt("leaderboard1",level);
			}
		});
		// Leaderboard 2 takes the remaining time in hundredths of a second. Example: 87.456
		// seconds gives 8745.6, which becomes 8746.
		long leadScore = Convert.ToInt64(timer * 100.0F);
		Social.ReportScore(leadScore, "LEADERBOARD_ID_2", (bool success) => {
			if(!success) {
				SaveAchievement("-18-");
				PlayerPrefs.SetInt("leaderboard2",Mathf.RoundToInt(timer * 100.0F));
			}
		});
	}

	/// <summary>
	/// Appends one id to a single PlayerPrefs string of unreported entries; each id carries its own
	/// dashes, so the string reads like "-1--8-". An id saved twice appears twice.
	/// </summary>
	void SaveAchievement(string achievementNumber) {
		string savedAchievements = PlayerPrefs.GetString("unreportedAchievements");
		PlayerPrefs.SetString("unreportedAchievements",savedAchievements + achievementNumber);
	}

	/// <summary>
	/// Offline counterpart of CompleteAchievements: applies the same thresholds and counters but
	/// only queues ids, including both leaderboard entries unconditionally, with the two scores
	/// stored for the later report.
	/// </summary>
	void SaveAchievements() {
		if(level == 1) { //Maiden
			SaveAchievement("-1-");
		} else if(level == 5) { //Military Private
			SaveAchievement("-2-");
		} else if(level == 10) { //CEO
			SaveAchievement("-3-");
		} else if(level == 15) { //Sensei
			SaveAchievement("-4-");
		} else if(level == 20) { //Architect
			SaveAchievement("-5-");
		}
		if(timer > 120.0F) { //All business
			SaveAchievement("-8-");
		}
		// The gold and silver counters are raised here just as in CompleteAchievements, so a
		// finish is counted whichever path runs.
		if(timer > 30.0F) {
			int numGolds = PlayerPrefs.GetInt("numGolds",0);
			numGolds++;
			PlayerPrefs.SetInt("numGolds",numGolds);
			if(numGolds < 4) {
				SaveAchievement("-7-");
			}
		} else {
			int numSilvers = PlayerPrefs.GetInt("numSilvers",0);
			numSilvers++;
			PlayerPrefs.SetInt("numSilvers",numSilvers);
			if(numSilvers < 4) {
				SaveAchievement("-6-");
			}
		}

        if(PlayerPrefs.GetString("lvl" + level + "FirstTry") == "true") {
            int numFirstTryWins = PlayerPrefs.GetInt("numFirstTryWins",0);
            numFirstTryWins++;
            PlayerPrefs.SetInt("numFirstTryWins",numFirstTryWins);
            if(numFirstTryWins <= 5) {
                SaveAchievement("-9-");
                SaveAchievement("-10-");
                SaveAchievement("-11-");
                SaveAchievement("-12-");
            } else if(numFirstTryWins <= 10) {
                SaveAchievement("-10-");
                SaveAchievement("-11-");
                SaveAchievement("-12-");
            } else if(numFirstTryWins <= 15) {
                SaveAchievement("-11-");
                SaveAchievement("-12-");
            } else {
                SaveAchievement("-12-");
            }
        }
        if(!Controller.abilityUsed) {
			if(PlayerPrefs.GetString("lvl"+level+"NoAbilities") != "true") {
				PlayerPrefs.SetString("lvl"+level+"NoAbilities","true");
				int numNoAb = PlayerPrefs.GetInt("numBeatenWithoutAbilities",0);
				numNoAb++;
				PlayerPrefs.SetInt("numBeatenWithoutAbilities", numNoAb);
				SaveAchievement("-13-");
			}
		} else {
			Controller.abilityUsed = false;
		}

		if(funds + 100 >= 1000) { //Money bags
			SaveAchievement("-14-");
		}
		if(funds + 100 >= 5000) { //Reach
			SaveAchievement("-15-");
		}
		if(funds + 100 >= 10000) { //Tycoon
			SaveAchievement("-16-");
		}

		// Both stored leaderboard values are overwritten, so only the latest level and time wait
		// for a later report.
		SaveAchievement("-17-");
		PlayerPrefs.SetInt("leaderboard1",level);
		SaveAchievement("-18-");
		PlayerPrefs.SetInt("leaderboard2",Mathf.RoundToInt(timer * 100.0F));
	}

	/// <summary>
	/// Hides every slide and the background, clears all tutorial flags and restores the default
	/// depths, so the next tutorial starts from the same layout.
	/// </summary>
	void TurnOffTut() {
		Tut_1.SetActive(false);
		Tut_2.SetActive(false);
		Tut_3.SetActive(false);
		Tut_4.SetActive(false);
		Tut_5.SetActive(false);
		Tut_6.SetActive(false);
		Tut_7.SetActive(false);
		Tut_8.SetActive(false);
		Tut_BG.SetActive(false);
		tutButtonPressed = false;
		ResetTutPositions();
		tutorialLastSlide = false;
		showTutorial = false;
	}

	/// <summary>
	/// Default depths: slides at z 0.5 and the background at 0.6.
	/// </summary>
	void ResetTutPositions() {
		Tut_1.transform.position = new Vector3(Tut_1.transform.position.x,Tut_1.transform.position.y,0.5f);
		Tut_2.transform.position = new Vector3(Tut_2.transform.position.x,Tut_2.transform.position.y,0.5f);
		Tut_3.transform.position = new Vector3(Tut_3.transform.position.x,Tut_3.transform.position.y,0.5f);
		Tut_4.transform.position = new Vector3(Tut_4.transform.position.x,Tut_4.transform.position.y,0.5f);
		Tut_5.transform.position = new Vector3(Tut_5.transform.position.x,Tut_5.transform.position.y,0.5f);
		Tut_6.transform.position = new Vector3(Tut_6.transform.position.x,Tut_6.transform.position.y,0.5f);
		Tut_7.transform.position = new Vector3(Tut_7.transform.position.x,Tut_7.transform.position.y,0.5f);
		Tut_8.transform.position = new Vector3(Tut_8.transform.position.x,Tut_8.transform.position.y,0.5f);
		Tut_BG.transform.position = new Vector3(Tut_BG.transform.position.x,Tut_BG.transform.position.y,0.6f);
	}

	/// <summary>
	/// Used when the tutorial is opened from the pause menu; it moves the slides to z -1.0 and the
	/// background to -0.9, keeping the background 0.1 above the slides on z as in the default
	/// layout.
	/// </summary>
	void AlterTutPositions() {
		Tut_1.transform.position = new Vector3(Tut_1.transform.position.x,Tut_1.transform.position.y,-1.0f);
		Tut_2.transform.position = new Vector3(Tut_2.transform.position.x,Tut_2.transform.position.y,-1.0f);
		Tut_3.transform.position = new Vector3(Tut_3.transform.position.x,Tut_3.transform.position.y,-1.0f);
		Tut_4.transform.position = new Vector3(Tut_4.transform.position.x,Tut_4.transform.position.y,-1.0f);
		Tut_5.transform.position = new Vector3(Tut_5.transform.position.x,Tut_5.transform.position.y,-1.0f);
		Tut_6.transform.position = new Vector3(Tut_6.transform.position.x,Tut_6.transform.position.y,-1.0f);
		Tut_7.transform.position = new Vector3(Tut_7.transform.position.x,Tut_7.transform.position.y,-1.0f);
		Tut_8.transform.position = new Vector3(Tut_8.transform.position.x,Tut_8.transform.position.y,-1.0f);
		Tut_BG.transform.position = new Vector3(Tut_BG.transform.position.x,Tut_BG.transform.position.y,-0.9f);
	}

	void OnGUI() {
		GUI.skin.font = font;

		// Every GUI rectangle below is in a 480 by 800 layout that the matrix stretches to the
		// screen. For example, a 1080 by 1920 screen scales x by 2.25 and y by 2.4.
		float y = Screen.height;
		float x = Screen.width;
		
		// calculate hor/vert ratio
		float hRatio = x / 480;
		float vRatio = y / 800;
		
		Vector3 position =  new Vector3(0, 0, 0);
		Quaternion quat = Quaternion.Euler(0, 0, 0);
		Vector3 s =  new Vector3(hRatio, vRatio, 1);
		Matrix4x4 matrix = Matrix4x4.TRS(position, quat, s);
		GUI.matrix = matrix;

        GUI.depth = 2;
		// Toggles the camera's AudioSource, sets the global listener volume to match so every
		// sound follows, and swaps the button icon.
		if(GUI.Button(new Rect(20,737,60,60),"",muteStyle)) {
            Camera.main.GetComponent<AudioSource>().mute = !Camera.main.GetComponent<AudioSource>().mute;
            if(Camera.main.GetComponent<AudioSource>().mute) {
                muteStyle.normal.background = soundOff;
                AudioListener.volume = 0;
            } else {
                muteStyle.normal.background = soundOn;
                AudioListener.volume = 1;
            }
        }

		// CompleteLevel has already raised level, so the finished level is shown as level - 1.
		if(Controller.levelComplete) {
			GUI.Box (new Rect (20,715,0,0), "Level: " + (level-1), scoreStyle);
		} else {
			GUI.Box (new Rect (20,715,0,0), "Level: " + level, scoreStyle);
		}
		// The timer is hidden while the pause overlay or the tutorial background is showing.
		if(!blackOut.activeInHierarchy && !Tut_BG.activeInHierarchy) {
			GUI.Box (new Rect (350,10,90,60), ""+Mathf.RoundToInt(timer), timerStyle);
		}

		// Controller.paused follows the GUI: the shop and the menu force it on, and it clears only
		// when neither is open.
		if(inShop && !Controller.paused) {
			Controller.paused = true;
		}

		if(inMenu) {
			if(!title.activeInHierarchy) {
				title.SetActive(true);
			}
			if(!Controller.paused) {
                Controller.paused = true;
            }
		} else {
			if(title.activeInHierarchy) {
				title.SetActive(false);
			}
			if (!inShop && Controller.paused) {
				Controller.paused = false;
			}
		}
		GUI.Box (new Rect (20,670,0,0), ""+numPoints+" of "+levelPointsMax, scoreStyle);

		if(gotBonusPoints) {
			GUI.Box (new Rect (12,200,460,160), "Chained Blocks: "+ Controller.actualNumCandiesChained + "\nBonus points: " + bonusPoints + "!!", bonusStyle);
		}
		// Since level is already raised, completing level 19 gives 20 and this screen, while
		// completing level 20 gives 21 and the all-levels screen. The gray overlay's first
		// activation freezes time once and schedules the banner's removal.
		if(Controller.levelComplete) {
			if(level <= 20) {
                if(!grayOut.activeInHierarchy) {
	                Time.timeScale = 0.0001F;
                    if(!called) {
                        Invoke("RemoveBonusText", 2.0f * Time.timeScale);
                        called = true;
                    }
                    grayOut.SetActive(true);
                }
				GUI.Box(new Rect(-400, 70, 1280,180), "Level Complete!",completeStyle);
				GUI.Box(new Rect(-400, 310, 1280,180), "Funds + 100!",completeStyle);
				if(GUI.Button (new Rect(85,480,300,70),"Continue",continueStyle)) {
					Controller.levelComplete = false;
					// Clears the spawner's object and candies before the scene changes.
					spawner.DestroyObj();
					spawner.myObj.ClearCandies();
					PlayButtonSound();
					SceneManager.LoadScene("Map");
				}
			} else {
				if(!grayOut.activeInHierarchy) {
	                Time.timeScale = 0.0001F;
                    if(!called) {
                        Invoke("RemoveBonusText", 2.0f * Time.timeScale);
                        called = true;
                    }
                    grayOut.SetActive(true);
                }
				GUI.Box(new Rect(-400, 70, 1280,180), "All Levels Completed!",gameCompleteStyle);
				GUI.Box(new Rect(-400, 170, 1280,180), "Check back for updates",gameCompleteStyle);
				GUI.Box(new Rect(-400, 270, 1280,180), "and new levels soon!",gameCompleteStyle);
				if(GUI.Button (new Rect(85,480,300,70),"Continue",continueStyle)) {
					Controller.levelComplete = false;
					spawner.DestroyObj();
					spawner.myObj.ClearCandies();
					// Time.timeScale is global and survives a scene load, so it is restored before
					// going back to Start.
					Time.timeScale = 1F;
					PlayButtonSound();
					SceneManager.LoadScene("Start");
				}
			}
		}

		// GUI.Button comes first in each condition, so the button is always drawn; the other
		// checks only ignore clicks after game over, on completion or while paused.
		if(GUI.Button(new Rect(180,710,80,80),""+numAllForOnes,allForOneStyle) && !Controller.gameOver && !Controller.levelComplete && !blackOut.activeInHierarchy) {
			if(numAllForOnes > 0 && !Controller.allForOneActive) {
				// Turning on charges one use and turning off refunds it; only one ability is
				// active at a time and any other active one is refunded.
				Controller.allForOneActive = !Controller.allForOneActive;
				if(Controller.bombClearActive) {
					Controller.bombClearActive = false;
					numBombs++;
				}
				if(Controller.plusClearActive) {
					Controller.plusClearActive = false;
					numPluses++;
				}
				numAllForOnes--;
			} else if(Controller.allForOneActive) {
				Controller.allForOneActive = false;
				numAllForOnes++;
			}
		}
		if(GUI.Button(new Rect(280,710,80,80),""+numPluses,plusClearStyle) && !Controller.gameOver && !Controller.levelComplete && !blackOut.activeInHierarchy) {
			if(numPluses > 0 && !Controller.plusClearActive) {
				Controller.plusClearActive = !Controller.plusClearActive;
				if(Controller.bombClearActive) {
					Controller.bombClearActive = false;
					numBombs++;
				}
				if(Controller.allForOneActive) {
					Controller.allForOneActive = false;
					numAllForOnes++;
				}
				numPluses--;
			} else if(Controller.plusClearActive) {
				Controller.plusClearActive = false;
				numPluses++;
			}
		}
		if(GUI.Button(new Rect(380,710,80,80),""+numBombs,bombClearStyle) && !Controller.gameOver && !Controller.levelComplete && !blackOut.activeInHierarchy) {
			if(numBombs > 0 && !Controller.bombClearActive) {
				Controller.bombClearActive = !Controller.bombClearActive;
				if(Controller.plusClearActive) {
					Controller.plusClearActive = false;
					numPluses++;
				}
				if(Controller.allForOneActive) {
					Controller.allForOneActive = false;
					numAllForOnes++;
				}
				numBombs--;
			} else if(Controller.bombClearActive) {
				Controller.bombClearActive = false;
				numBombs++;
			}
		}
		// Only one ability can be active, so at most one highlight is drawn, 10 units larger than
		// its button on every side.
		if(!blackOut.activeInHierarchy) {
			if(Controller.allForOneActive) {
				GUI.DrawTexture(new Rect(170, 700, 100, 100), abilityHighlight);
			} else if(Controller.plusClearActive) {
				GUI.DrawTexture(new Rect(270, 700, 100, 100), abilityHighlight);
			} else if(Controller.bombClearActive) {
				GUI.DrawTexture(new Rect(370, 700, 100, 100), abilityHighlight);
			}
		}

        // Pause cycles through three cases: from the shop it switches to the menu, with time
        // already slowed it resumes, and otherwise it pauses and shows the menu.
        if(GUI.Button (new Rect(100,737,60,60),"",pauseButtonStyle) && !Controller.gameOver && !Controller.levelComplete) {
			PlayButtonSound();
			if(inShop) {
				inShop = false;
				inMenu = true;
				abilityBG.SetActive(false);
			} else if (Time.timeScale < 1) {
				inMenu = false;
				Time.timeScale = 1F;
				blackOut.SetActive(false);
			} else {
				blackOut.SetActive(true);
				inMenu = true;
				Time.timeScale = 0.0001F;
			}
		}
		// Follows the pause pattern: from the menu it opens the shop, with time slowed it closes
		// everything and resumes, and otherwise it pauses and opens the shop with nothing
		// selected.
		if(GUI.Button(new Rect(360,645,120,50),"Shop",shopButtonStyle) && !Controller.gameOver && !Controller.levelComplete) {
			PlayButtonSound();
			if(inMenu) {
				inMenu = false;
				inShop = true;
				abilityBG.SetActive(true);
				buttonClicked = "";
				description = "";
			} else if (Time.timeScale < 1) {
				inShop = false;
				Time.timeScale = 1F;
				blackOut.SetActive(false);
				abilityBG.SetActive(false);
				showAbilityDescription = false;
				description = "";
			} else {
				blackOut.SetActive(true);
				abilityBG.SetActive(true);
				inShop = true;
				Time.timeScale = 0.0001F;
				buttonClicked = "";
				description = "";
			}
		}

		if(inMenu) {
			if(GUI.Button(new Rect(90,250,300,60),"Resume",menuStyle)) {
				PlayButtonSound();
				Time.timeScale = 1F;
				blackOut.SetActive(false);
				inMenu = false;
			}
			// Reset and Quit restore the time scale before loading, since it persists across the
			// scene load.
			if(GUI.Button(new Rect(90,350,300,60),"Reset",menuStyle)) {
				PlayButtonSound();
				Time.timeScale = 1F;
				spawner.DestroyObj();
				spawner.myObj.ClearCandies();
				SceneManager.LoadScene("MainGame");
			}
			if(GUI.Button(new Rect(90,450,300,60),"Quit",menuStyle)) {
				PlayButtonSound();
				Time.timeScale = 1F;
				spawner.DestroyObj();
				spawner.myObj.ClearCandies();
				SceneManager.LoadScene("Start");
			}
			// Restarts the tutorial at slide 0 and marks it as opened from the menu, so all eight
			// slides can be stepped through.
			if(GUI.Button(new Rect(90,550,300,60),"Tutorial",menuStyle)) {
				PlayButtonSound();
				showTutorial = true;
				tutorial = 0;
				inMenu = false;
				tutButtonPressed = true;
				AlterTutPositions();
			}
		} else if (inShop) {
			GUI.Box (new Rect (120,75,0,0), "Funds: " + funds, fundsStyle);
			if(!shopHighlight1.activeInHierarchy) {
				shopHighlight1.SetActive(true);
				shopHighlight2.SetActive(true);
			}
			GUI.Box (new Rect (20,100,440,100), "Click on an ability to see its description", shopStyle);
			if(GUI.Button(new Rect(330,20,140,50),"Close",purchaseButtonStyle)) {
				PlayButtonSound();
				Time.timeScale = 1F;
				blackOut.SetActive(false);
				abilityBG.SetActive(false);
				showAbilityDescription = false;
				buttonClicked = "";
				description = "";
				inShop = false;
			}
			// Fixed prices; a purchase succeeds only when funds cover the selected price.
			int allForOneCost = 200;
			int plusClearCost = 150;
			int bombClearCost = 100;
			GUI.Box (new Rect (130,340,0,0), ""+ allForOneCost, shopStyle);
			if(GUI.Button(new Rect(100,240,60,60),"", allForOneStyle)) {
				buttonClicked = "afo";
				showAbilityDescription = true;
			}
			GUI.Box (new Rect (240,340,0,0), ""+ plusClearCost, shopStyle);
			if(GUI.Button(new Rect(210,240,60,60),"",plusClearStyle)) {
				buttonClicked = "plus";
				showAbilityDescription = true;
			}
			GUI.Box (new Rect (350,340,0,0), ""+bombClearCost, shopStyle);
			if(GUI.Button(new Rect(320,240,60,60),"",bombClearStyle)) {
				buttonClicked = "bomb";
				showAbilityDescription = true;
			}
			if(showAbilityDescription) {
				if(buttonClicked == "afo") {
					description = "All For One: Use this ability to clear all blocks of the selected color";
				} else if (buttonClicked == "plus") {
					description = "Line Bomb: Use this ability to clear the whole row and column of the selected block";
				} else if (buttonClicked == "bomb") {
					description = "Cluster Bomb: Use this ability to clear all blocks immediately surrounding the selected block";
				}
				GUI.Box (new Rect (20,480,440,100), description, shopStyle);
				// "no funds" marks a purchase attempt, whether it worked or not. On success the
				// description stays "Purchase complete"; otherwise it becomes the shortage
				// message. Example: with 120 funds, buying Line Bomb at 150 fails and shows the
				// shortage text.
				if(buttonClicked != "no funds") {
					if(GUI.Button(new Rect(40,585,180,50),"Purchase",purchaseButtonStyle)) {
						PlayButtonSound();
						if(buttonClicked == "afo" && funds >= allForOneCost) {
							funds -= allForOneCost;
							numAllForOnes += 1;
							description = "Purchase complete";
						}
						if (buttonClicked == "plus" && funds >= plusClearCost) {
							funds -= plusClearCost;
							numPluses += 1;
							description = "Purchase complete";
						}
						if (buttonClicked == "bomb" && funds >= bombClearCost) {
							funds -= bombClearCost;
							numBombs += 1;
							description = "Purchase complete";
						}
						buttonClicked = "no funds";
					}
					if(GUI.Button(new Rect(260,585,180,50),"Cancel", purchaseButtonStyle)) {
						PlayButtonSound();
						buttonClicked = "";
						description = "";
						showAbilityDescription = false;
					}
				} else {
					if(description != "Purchase complete") {
						description = "You don't have enough funds for that";
					}
					if(GUI.Button(new Rect(80,580,70,50),"Ok",purchaseButtonStyle)) {
						PlayButtonSound();
						buttonClicked = "";
						description = "";
						showAbilityDescription = false;
					}
				}
			}
		}
		// Time is forced to 0.0001 on every frame the tutorial shows, so it stays frozen until
		// Done or Close sets it to 1.
		if(showTutorial) {
            Time.timeScale = 0.0001F;
			if(!Tut_BG.activeInHierarchy) {
				Tut_BG.SetActive(true);
			}
			// Each index shows its slide and hides the neighbours reachable by Next or Back.
			// Slides 4, 6 and 7 end a sequence: 0 to 4 for level 1, 5 to 6 for level 6 and 7 alone
			// for level 15.
			if(tutorial == 0) {
				Tut_1.SetActive(true);
				Tut_2.SetActive(false);
			} else if(tutorial == 1) {
				Tut_2.SetActive(true);
				Tut_3.SetActive(false);
				Tut_1.SetActive(false);
			} else if(tutorial == 2) {
				Tut_3.SetActive(true);
				Tut_2.SetActive(false);
				Tut_4.SetActive(false);
			} else if(tutorial == 3) {
				Tut_4.SetActive(true);
				Tut_3.SetActive(false);
				Tut_5.SetActive(false);

			} else if(tutorial == 4) {
				Tut_5.SetActive(true);
				Tut_4.SetActive(false);
				Tut_6.SetActive(false);
				tutorialLastSlide = true;

			} else if(tutorial == 5) {
				Tut_6.SetActive(true);
				Tut_5.SetActive(false);
				Tut_7.SetActive(false);

			} else if(tutorial == 6) {
				Tut_7.SetActive(true);
				Tut_6.SetActive(false);
				Tut_8.SetActive(false);
				tutorialLastSlide = true;
			} else if(tutorial == 7) {
				Tut_8.SetActive(true);
				Tut_7.SetActive(false);
				tutorialLastSlide = true;
				tutButtonPressed = false;
			}
			// Done and Back appear on a last slide unless the tutorial came from the menu; in that
			// case tutButtonPressed keeps Next available on slides 4 and 6 until slide 7 clears
			// it. Back clears the last-slide flag, so the previous slide shows Next again.
			if(tutorialLastSlide && !tutButtonPressed) {
				if(GUI.Button(new Rect(290,560,120,50),"Done", purchaseButtonStyle)) {
					PlayButtonSound();
					Time.timeScale = 1;
					blackOut.SetActive(false);
					TurnOffTut();
				}
				if(GUI.Button(new Rect(80,560,120,50),"Back", purchaseButtonStyle)) {
					GameObject.Find("AudioPlayer").transform.Find("MoveCandies").GetComponent<AudioSource>().Play();
					tutorial--;
					tutorialLastSlide = false;
				}
			} else {
				if(GUI.Button(new Rect(190,560,120,50),"Close", purchaseButtonStyle)) {
					PlayButtonSound();
					Time.timeScale = 1;
					blackOut.SetActive(false);
					TurnOffTut();
				}
				if(GUI.Button(new Rect(350,560,120,50),"Next", purchaseButtonStyle)) {
					GameObject.Find("AudioPlayer").transform.Find("MoveCandies").GetComponent<AudioSource>().Play();
					tutorial++;
				}
				// Back is offered from slide 1 onward, so a tutorial started at slide 5 can step
				// back into the earlier slides.
				if(tutorial > 0 && GUI.Button(new Rect(30,560,120,50),"Back", purchaseButtonStyle)) {
					GameObject.Find("AudioPlayer").transform.Find("MoveCandies").GetComponent<AudioSource>().Play();
					tutorial--;
				}
			}
		}
	}

    /// <summary>
    /// Needs an object named AudioPlayer with a MenuButton child that holds an AudioSource.
    /// </summary>
    void PlayButtonSound() {
        GameObject.Find("AudioPlayer").transform.Find("MenuButton").GetComponent<AudioSource>().Play();
    }
}
