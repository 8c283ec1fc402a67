/*
 * Runs the title menu: a symbol shows for 3 s, after which OnGUI draws New, Continue, Login, Quit,
 * mute, achievements, leaderboard and privacy buttons on a 480 by 800 layout. Saved state is read
 * from PlayerPrefs strings. canContinue chooses between the two menu layouts, autoLogin decides
 * whether Start signs in by itself, and unreportedAchievements holds achievements still to be
 * sent. Every sign-in path handles success the same way: it reports pending achievements and hides
 * the login buttons. A failed sign-in sets autoLogin to "false". Starting a game resets the shared
 * game-over and level-complete flags, then loads the Map scene 0.3 s later through Invoke.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.Analytics;

public class StartMenu : MonoBehaviour
{
    /// <summary>
    /// selector is a marker moved to a fixed y for each button: 0.5 for New, -0.2 for Continue,
    /// -0.9 for Login and -1.6 for Quit.
    /// </summary>
    public GameObject audioPlayer, continueBlue, continueGray, loginBlue, loginGray, selector, blackOut, Symbol, privacyButton1, privacyButton2;
    public Texture2D soundOn, soundOff;
    public GUIStyle muteStyle, menuStyle, grayMenuStyle, titleStyle, textStyle,
                    achieveStyle, leaderStyle;
    public List<GameObject> candies = new List<GameObject>();

    /// <summary>
    /// showMenu stays false until UnshowSymbol runs; showWarning switches OnGUI to the confirmation
    /// dialog.
    /// </summary>
    bool showMenu, showWarning, acceptWarning;

    /// <summary>
    /// The message drawn in the New game warning dialog.
    /// </summary>
    public string text;
    public Font font;

    void Start()
    {
        // Any slowed time scale carried over from another scene is reset here.
        Time.timeScale = 1f;

        PlayGamesPlatform.Activate();

        DataPrivacy.Initialize();
        // OnGUI draws nothing until this runs 3 s later and sets showMenu.
        Invoke("UnshowSymbol", 3f);

        // The flag is stored as the string "true", not as a bool or int.
        if (PlayerPrefs.GetString("canContinue") == "true")
        {
            continueBlue.SetActive(true);
            continueGray.SetActive(true);
            // The marker starts on Continue when there is a saved game.
            selector.transform.position = new Vector3(selector.transform.position.x, -0.2f, selector.transform.position.z);
        }

        if (!Social.Active.localUser.authenticated)
        {
            loginBlue.SetActive(true);
            loginGray.SetActive(true);
        }

        if (PlayerPrefs.GetString("autoLogin") == "true")
        {
            if (!Social.Active.localUser.authenticated)
            {
                // The callback runs when sign-in finishes, not during Start. A failure stores
                // autoLogin as "false", so later launches stop signing in by themselves.
                Social.Active.localUser.Authenticate((bool success) =>
                {
                    if (success)
                    {
                        // A single space is the default and means nothing is waiting to be
                        // reported.
                        if (PlayerPrefs.GetString("unreportedAchievements", " ") != " ")
                        {
                            Controller.reportMissedAchievements();
                        }

                        loginBlue.SetActive(false);
                        loginGray.SetActive(false);
                    }
                    else
                    {
                        PlayerPrefs.SetString("autoLogin", "false");
                    }
                });
            }
        }
    }

    void UnshowSymbol()
    {
        Symbol.SetActive(false);
        showMenu = true;
    }

    void Update()
    {
    }

    /// <summary>
    /// Called by name through Invoke, so the method name must match the strings passed to Invoke.
    /// </summary>
    void LoadLevel()
    {
        SceneManager.LoadScene("Map");
    }

    void RevertPrivacyImage()
    {
        // Restores the normal privacy button image 0.3 s after a press.
        privacyButton2.SetActive(false);
        privacyButton1.SetActive(true);
    }

    // Draw the menu buttons
    void OnGUI()
    {
        GUI.skin.font = font;

        float currentHeight = Screen.height;
        float currentWidth = Screen.width;
        // Same 480 by 800 reference scaling as ShapeSpawner: a 960 by 1600 screen doubles every
        // rect.
        float scaleWidth = currentWidth / 480f;
        float scaleHeight = currentHeight / 800f;
        Vector3 translation = new Vector3(0, 0, 0);
        Quaternion rotation = Quaternion.Euler(0, 0, 0);
        Vector3 scale = new Vector3(scaleWidth, scaleHeight, 1);
        Matrix4x4 scaleMatrix = Matrix4x4.TRS(translation, rotation, scale);
        GUI.matrix = scaleMatrix;
        GUI.depth = 2;

        if (showMenu)
        {
            if (showWarning)
            {
                // The dark backdrop is shown while the warning is up and hidden again by Cancel.
                if (!blackOut.activeInHierarchy)
                    blackOut.SetActive(true);
                GUI.Box(new Rect(30, 300, 420, 220), text, textStyle);
                if (GUI.Button(new Rect(100, 425, 100, 50), "Cancel"))
                {
                    audioPlayer.GetComponent<AudioSource>().Play();
                    blackOut.SetActive(false);
                    showWarning = false;
                }
                if (GUI.Button(new Rect(270, 425, 100, 50), "Accept"))
                {
                    acceptWarning = true;
                    audioPlayer.GetComponent<AudioSource>().Play();
                }
                // acceptWarning is cleared at once, so the code below runs once for each Accept.
                if (acceptWarning)
                {
                    acceptWarning = false;
                    // DeleteAll erases every saved key, including canContinue, autoLogin and any
                    // unreported achievements.
                    PlayerPrefs.DeleteAll();
                    Controller.gameOver = false;
                    Controller.levelComplete = false;
                    Invoke("LoadLevel", 0.3f);
                }
            }
            else
            {
                // With a save, New asks for confirmation first; without one it starts at once.
                if (PlayerPrefs.GetString("canContinue") == "true")
                {
                    if (GUI.Button(new Rect(40, 420, 250, 40), "", menuStyle)) // New
                    {
                        selector.transform.position = new Vector3(selector.transform.position.x, 0.5f, selector.transform.position.z);
                        audioPlayer.GetComponent<AudioSource>().Play();
                        showWarning = true;
                    }
                    if (GUI.Button(new Rect(40, 475, 250, 40), "", menuStyle)) // Continue
                    {
                        selector.transform.position = new Vector3(selector.transform.position.x, -0.2f, selector.transform.position.z);
                        Controller.gameOver = false;
                        Controller.levelComplete = false;
                        audioPlayer.GetComponent<AudioSource>().Play();
                        Invoke("LoadLevel", 0.3f);
                    }
                }
                else
                {
                    // The grayed Continue is drawn as a button so it looks pressed, but it does
                    // nothing.
                    if (GUI.Button(new Rect(40, 475, 250, 40), "", grayMenuStyle)) // Continue
                    {
                    }

                    if (GUI.Button(new Rect(40, 420, 250, 40), "", menuStyle)) // New
                    {
                        selector.transform.position = new Vector3(selector.transform.position.x, 0.5f, selector.transform.position.z);
                        // DeleteAll would also erase pending achievements, so they are read first
                        // and written back afterwards; with none pending, a single space is
                        // stored.
                        string unreportedAchievements = " ";
                        if (PlayerPrefs.GetString("unreportedAchievements", " ") != " ")
                        {
                            unreportedAchievements = PlayerPrefs.GetString("unreportedAchievements");
                        }
                        PlayerPrefs.DeleteAll();
                        PlayerPrefs.SetString("unreportedAchievements", unreportedAchievements);
                        Controller.gameOver = false;
                        Controller.levelComplete = false;
                        // This path plays no click sound before the load.
                        Invoke("LoadLevel", 0.3f);
                    }
                }

                // The Login button is drawn only while the player is signed out.
                if (!Social.Active.localUser.authenticated)
                {
                    if (GUI.Button(new Rect(40, 527, 150, 45), "", menuStyle)) // Login
                    {
                        selector.transform.position = new Vector3(selector.transform.position.x, -0.9f, selector.transform.position.z);
                        audioPlayer.GetComponent<AudioSource>().Play();

                        if (!Social.Active.localUser.authenticated)
                        {
                            Social.Active.localUser.Authenticate((bool success) =>
                            {
                                if (success)
                                {
                                    if (PlayerPrefs.GetString("unreportedAchievements", " ") != " ")
                                    {
                                        Controller.reportMissedAchievements();
                                    }

                                    // A manual sign-in that succeeds turns on automatic sign-in
                                    // for later launches.
                                    PlayerPrefs.SetString("autoLogin", "true");
                                    loginBlue.SetActive(false);
                                    loginGray.SetActive(false);
                                    // After signing in, the marker moves back to New because the
                                    // Login button disappears.
                                    selector.transform.position = new Vector3(selector.transform.position.x, 0.5f, selector.transform.position.z);
                                }
                                else
                                {
                                    PlayerPrefs.SetString("autoLogin", "false");
                                }
                            });
                        }
                    }
                }

                if (GUI.Button(new Rect(40, 585, 140, 45), "", menuStyle)) // Quit
                {
                    selector.transform.position = new Vector3(selector.transform.position.x, -1.6f, selector.transform.position.z);
                    audioPlayer.GetComponent<AudioSource>().Play();
                    // Application.Quit has no effect in the editor.
                    Application.Quit();
                }

                if (GUI.Button(new Rect(180, 630, 60, 60), "", muteStyle))
                {
                    // The camera's AudioSource is toggled, and AudioListener.volume sets the
                    // volume of all audio to match.
                    Camera.main.GetComponent<AudioSource>().mute = !Camera.main.GetComponent<AudioSource>().mute;
                    if (Camera.main.GetComponent<AudioSource>().mute)
                    {
                        // The button image follows the mute state: soundOff while muted, soundOn
                        // otherwise.
                        muteStyle.normal.background = soundOff;
                        AudioListener.volume = 0f;
                    }
                    else
                    {
                        muteStyle.normal.background = soundOn;
                        AudioListener.volume = 1f;
                    }
                }
                
                // When signed out, this signs in first and opens the achievements screen only
                // after success.
                if (GUI.Button(new Rect(260, 630, 60, 60), "", achieveStyle))
                {
                    if (!Social.Active.localUser.authenticated)
                    {
                        Social.localUser.Authenticate((bool success) =>
                        {
                            if (success)
                            {
                                if (PlayerPrefs.GetString("unreportedAchievements", " ") != " ")
                                {
                                    Controller.reportMissedAchievements();
                                }

                                PlayerPrefs.SetString("autoLogin", "true");
                                loginBlue.SetActive(false);
                                loginGray.SetActive(false);
                                Social.ShowAchievementsUI();
                            }
                            else
                            {
                                PlayerPrefs.SetString("autoLogin", "false");
                            }
                        });
                    }
                    else
                    {
                        Social.ShowAchievementsUI();
                    }                
                }
                // Same sign-in flow as the achievements button, opening the leaderboard instead.
                if (GUI.Button(new Rect(340, 630, 60, 60), "", leaderStyle))
                {
                    if (!Social.Active.localUser.authenticated)
                    {
                        Social.localUser.Authenticate((bool success) =>
                        {
                            if (success)
                            {
                                if (PlayerPrefs.GetString("unreportedAchievements", " ") != " ")
                                {
                                    Controller.reportMissedAchievements();
                                }

                                PlayerPrefs.SetString("autoLogin", "true");
                                loginBlue.SetActive(false);
                                loginGray.SetActive(false);
                                Social.ShowLeaderboardUI();
                            }
                            else
                            {
                                PlayerPrefs.SetString("autoLogin", "false");
                            }
                        });
                    }
                    else
                    {
                        Social.ShowLeaderboardUI();
                    }
                }

                if (GUI.Button(new Rect(160, 730, 300, 60), "", menuStyle))
                {
                    // The button image is swapped at once and restored by RevertPrivacyImage 0.3 s
                    // later.
                    Invoke("RevertPrivacyImage", 0.3f);
                    privacyButton2.SetActive(true);
                    privacyButton1.SetActive(false);
                    // The privacy page address is fetched with DataPrivacy, and the result goes to
                    // DataPrivacyButton.OpenUrl on success or to DataPrivacyButton.OnFailure on
                    // failure.
                    DataPrivacy.FetchPrivacyUrl(DataPrivacyButton.OpenUrl, DataPrivacyButton.OnFailure);
                }
            }
        }
    }
}
