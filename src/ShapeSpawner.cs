/*
 * Spawns a random shape prefab, drives it from keyboard, touch and an on-screen button, and
 * replaces it once it lands. Start and SpawnNextShape set init, and the next Update with a time
 * scale of exactly 1 instantiates the prefab and caches its ShapeParent as myObj. Input only sets
 * the flags moveLeft, moveRight and rotating. Update later forwards these to the shape through
 * SendMessage while it is still falling. When myObj.landed turns true, the shape is destroyed and
 * a new spawn is queued 1.25 s later. OnGUI draws the rotate button and the game-over screen,
 * whose Reset button makes Update load the Map scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class ShapeSpawner : MonoBehaviour 
{
    public GUIStyle menuStyle, resetStyle, rotateStyle;
    public GameObject gray;
    /// <summary>
    /// The live shape instance; myObj is its ShapeParent component.
    /// </summary>
    GameObject objectTracker;
    /// <summary>
    /// spawning stays true from landing until SpawnNextShape runs, and destroyCalled stays true for
    /// 0.5 s after each locked destroy.
    /// </summary>
    bool spawning, 
        moveLeft, 
        moveRight, 
        resetGame,
        horizontalSwiping, verticalSwiping,
        destroyCalled, init, rotating, fpSet, shown;
    /// <summary>
    /// fp is where the current swipe is measured from; lp is the latest touch position.
    /// </summary>
    Vector2 fp, lp;

    [System.NonSerialized] public ShapeParent myObj;
    public List<GameObject> shapes = new List<GameObject>();

    void Start()
    {
        Controller.gameOver = false;
        // The shape is not created here but on the first Update that runs at normal time scale.
        init = true;
    }

    void Init()
    {
        moveLeft = false;
        moveRight = false;
        objectTracker = Instantiate(GetShape(), transform.position, transform.rotation);
        // Each new shape gets its fall drag from Controller.SetDrag.
        objectTracker.GetComponent<Rigidbody>().drag = Controller.SetDrag();
        myObj = objectTracker.GetComponent<ShapeParent>();
    }

    void Update()
    {
        // Requiring a time scale of exactly 1 keeps a shape from spawning while the game runs at
        // any other speed.
        if (init && Time.timeScale == 1)
        {
            init = false;
            Init();
            // The new shape makes its candies in its Start, on the next frame, so input waits
            // until then.
            return;
        }

        if (!Controller.levelComplete)
        {
            if (!Controller.gameOver && Time.timeScale == 1)
            {
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    moveRight = true;
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    moveLeft = true;
                }
                // The objectTracker test uses Unity's null check, which also fails for a destroyed
                // object.
                if (Input.GetKeyDown(KeyCode.Space) && objectTracker)
                {
                    objectTracker.GetComponent<Rigidbody>().drag = 1;
                    myObj.DropCandies();
                }

                if (myObj.landed)
                {
                    // Because spawning stays set until SpawnNextShape runs, this branch runs once
                    // per shape. It also waits while a locked destroy is under way.
                    if (!spawning && !Controller.destroyingLocked && !destroyCalled)
                    {
                        spawning = true;
                        myObj.ClearCandies();
                        DestroyObj();
                        Invoke("SpawnNextShape", 1.25f);
                    }
                }
                else
                {
                    // Moves are forwarded only while the shape is still falling, and each flag is
                    // cleared once it has been sent.
                    if (moveLeft)
                    {
                        objectTracker.SendMessage("MoveLeft");
                        moveLeft = false;
                    }
                    if (moveRight)
                    {
                        objectTracker.SendMessage("MoveRight");
                        moveRight = false;
                    }
                }

                // This fires again every 0.5 s for as long as Controller.destroyingLocked stays
                // set, because ResetDestroyVar clears destroyCalled.
                if (Controller.destroyingLocked && !destroyCalled)
                {
                    destroyCalled = true;
                    DestroyLocked();
                }

                if (Input.touchCount > 0)
                {
                    Touch touch = Input.GetTouch(0);

                    // Touches whose world-space y is -3.0 or lower are never read as swipes.
                    if (Camera.main.ScreenToWorldPoint(touch.position).y > -3.0f)
                    {
                        if (touch.phase == TouchPhase.Began)
                        {
                            fp = touch.position;
                            horizontalSwiping = false;
                            verticalSwiping = false;
                            fpSet = true;
                        }
                        if (touch.phase == TouchPhase.Moved)
                        {
                            if (!moveLeft && !moveRight)
                            {
                                if (fpSet)
                                {

                                    lp = touch.position;

                                    // The axis is chosen once per gesture, when either delta
                                    // passes 75 px, and a tie goes to horizontal: a drag of 80 px
                                    // across and 80 px down counts as horizontal.
                                    if (!verticalSwiping && !horizontalSwiping)
                                    {
                                        float x = Mathf.Abs(fp.x - lp.x);
                                        float y = Mathf.Abs(fp.y - lp.y);
                                        if (x > 75f || y > 75f)
                                        {
                                            if (x >= y)
                                            {
                                                horizontalSwiping = true;
                                                verticalSwiping = false;
                                            }
                                            else
                                            {
                                                verticalSwiping = true;
                                                horizontalSwiping = false;
                                            }
                                        }
                                    }

                                    if (horizontalSwiping)
                                    {
                                        // Resetting fp to lp makes every further 75 px of drag a
                                        // new step: start at x = 400, drag to 320 for one left
                                        // move, then to 240 for another.
                                        if (fp.x - lp.x > 75f)
                                        {
                                            moveLeft = true;
                                            fp = lp;
                                        }
                                        else if (fp.x - lp.x < -75f)
                                        {
                                            moveRight = true;
                                            fp = lp;
                                        }
                                    }
                                    else if (verticalSwiping)
                                    {                                        
                                        // Screen y grows upward, so a positive fp.y - lp.y means
                                        // the finger moved down; only a downward drag drops the
                                        // piece.
                                        if (fp.y - lp.y > 75f)
                                        {
                                            if (objectTracker)
                                            {
                                                objectTracker.GetComponent<Rigidbody>().drag = 1;
                                                myObj.DropCandies();
                                                verticalSwiping = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // A touch that ends, wherever it ends, clears the start point, so a later drag
                    // that begins in the button area is not read against it.
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        horizontalSwiping = false;
                        verticalSwiping = false;
                        fpSet = false;
                    }
                }
                
                if (rotating)
                {
                    if (objectTracker)
                    {
                        // DontRequireReceiver means a shape without a Rotate handler raises no
                        // error.
                        objectTracker.SendMessage("Rotate", SendMessageOptions.DontRequireReceiver);
                        rotating = false;
                    }
                }
            }
            // This sits outside the game-over test because resetGame is only set from the
            // game-over screen.
            if (resetGame)
            {
                Controller.gameOver = false;
                myObj.ClearCandies();
                SceneManager.LoadScene("Map");
            }
        }
    }

    void DestroyLocked() // Locked Destroy
    {
        Controller.LockedDestroyed();
        // Invoke calls ResetDestroyVar by name, so renaming that method breaks the 0.5 s reset.
        Invoke("ResetDestroyVar", 0.5f);
    }

    void ResetDestroyVar()
    {
        destroyCalled = false;
    }

    public void DestroyObj()
    {
        // Clearing the gesture state and pending moves keeps input given to the old shape from
        // acting on the next one.
        horizontalSwiping = false;
        verticalSwiping = false;
        fpSet = false;
        moveLeft = false;
        moveRight = false;        
        Destroy(objectTracker);        
    }

    GameObject GetShape()
    {
        // The shapes list must not be empty, or the indexer fails.
        int randomShape = Random.Range(0, shapes.Count);        
        return shapes[randomShape];
    }

    void SpawnNextShape()
    {
        // Setting init makes the next Update at normal time scale spawn the next shape.
        init = true;
        spawning = false;
    }

    void OnGUI()
    {
        float currentHeight = Screen.height;
        float currentWidth = Screen.width;
        // The GUI is laid out for 480 by 800; on a 1080 by 1920 screen the scale is 2.25 by 2.4,
        // so the rotate button at (280, 645) is drawn at (630, 1548).
        float scaleWidth = currentWidth / 480f;
        float scaleHeight = currentHeight / 800f;
        Vector3 translation = new Vector3(0, 0, 0);
        Quaternion rotation = Quaternion.Euler(0, 0, 0);
        Vector3 scale = new Vector3(scaleWidth, scaleHeight, 1);
        Matrix4x4 scaleMatrix = Matrix4x4.TRS(translation, rotation, scale);
        GUI.matrix = scaleMatrix;
        GUI.depth = 2;
        
        if (GUI.Button(new Rect(280, 645, 60, 55), "", rotateStyle))
        {
            // A rotate press is ignored after a candy has stopped, during pause, on game over or
            // on level completion.
            if (!Controller.gameOver && !Controller.levelComplete && !Controller.paused && !myObj.cancelMove)
            {
                rotating = true;
            }
        }

        if (Controller.gameOver)
        {
            gray.SetActive(true);
            // Setting 0.0001 nearly freezes physics and fails the time-scale test in Update, so
            // spawning and input stop; ShopHighlightEffects steps its particles by hand below a
            // time scale of 0.01.
            Time.timeScale = 0.0001f;
            // The box runs from -330 to 810, so its centre is at 240, the middle of the 480-wide
            // layout.
            GUI.Box(new Rect(-330, 55, 1140, 180), "G A M E  O V E R !", menuStyle);
            if (GUI.Button(new Rect(138, 380, 204, 70), "Reset", resetStyle))
            {
                GameObject.Find("AudioPlayer").transform.Find("MenuButton").GetComponent<AudioSource>().Play();
                resetGame = true;
            }
        }
    }
}
