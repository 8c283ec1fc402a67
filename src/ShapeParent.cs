/*
 * Controls one falling piece made of candies: Move shifts the parent body and every entry in
 * candies together, and Update watches their physics to decide when the piece has stopped. After a
 * 0.2 s start delay, any candy whose vertical velocity is -0.2 or higher sets cancelMove, which
 * blocks ProceedLeft and ProceedRight. Such a candy also ends the game if it sits above y = 5.0.
 * When the parent body slows the same way, landed is set, and ShapeSpawner polls that flag. The
 * Check methods cast short sideways rays from a candy and clear canMoveLeft or canMoveRight on a
 * near hit; each Proceed method re-enables the opposite side.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShapeParent : MonoBehaviour 
{
    /// <summary>
    /// Set once the parent body stops falling faster than 0.2 units per second, and not reset in
    /// this class.
    /// </summary>
    [System.NonSerialized] public bool landed;
    /// <summary>
    /// Once true it stays true here, so sideways moves and the spawner's rotate button stay off for
    /// the rest of this piece.
    /// </summary>
    [System.NonSerialized] public bool cancelMove;
    [System.NonSerialized] public bool canMoveLeft = true;
    [System.NonSerialized] public bool canMoveRight = true;
    [System.NonSerialized] public Vector3 moveAmount = Vector3.zero;
    /// <summary>
    /// The three hit fields are shared by every Check call and keep only the most recent raycast
    /// result.
    /// </summary>
    [System.NonSerialized] public RaycastHit hit = new RaycastHit();
    [System.NonSerialized] public RaycastHit hit2 = new RaycastHit();
    [System.NonSerialized] public RaycastHit hit3 = new RaycastHit();
    /// <summary>
    /// Cycles through 1 to 4 in SwitchOrder.
    /// </summary>
    [System.NonSerialized] public int order = 1;
    public List<GameObject> availableCandies = new List<GameObject>();
    public List<GameObject> candyPopEffects = new List<GameObject>();
    public List<GameObject> candies = new List<GameObject>();
    /// <summary>
    /// A body that has just spawned has zero velocity, which already passes the -0.2 test, so
    /// checks wait 0.2 s to let it start falling.
    /// </summary>
    float delayTimer = 0.2f;

	void Update () 
    {
        if (!Controller.gameOver)
        {
            delayTimer -= Time.deltaTime;
            if (delayTimer < 0f)
            {
                for (int i = 0; i < candies.Count; i++)
                {
                    if (candies[i] != null)
                    {
                        // Upward, resting or slow-falling candies count as stopped: a velocity of
                        // -0.1 passes and -0.5 does not.
                        if (candies[i].transform.GetComponent<Rigidbody>().velocity.y >= -0.2f)
                        {
                            cancelMove = true;
                            if (candies[i].transform.position.y > 5.0f)
                            {
                                Controller.gameOver = true;
                            }
                        }
                    }
                }
                
                if (!landed)
                {
                    if (transform.GetComponent<Rigidbody>().velocity.y >= -0.2f)
                    {
                        landed = true;
                    }
                }
            }
        }
	}

    public void SwitchOrder()
    {
        // Wraps from 4 back to 1: 1, 2, 3, 4, 1.
        if (order < 4)
            order++;
        else
            order = 1;
        GameObject.Find("AudioPlayer").transform.Find("MoveCandies").GetComponent<AudioSource>().Play();
    }

    public void DropCandies()
    {
        for (int i = 0; i < candies.Count; i++)
        {
            // With an empty list the loop body never runs, so both move flags keep their values.
            candies[i].transform.GetComponent<Rigidbody>().drag = 0.3f;
            canMoveLeft = false;
            canMoveRight = false;
        }
    }

    public GameObject SelectCandies()
    {
        // The integer overload's upper bound is exclusive, so the index is 0 to Count-1; an empty
        // list fails on the indexer.
        int randomCandy = Random.Range(0, availableCandies.Count);
        return availableCandies[randomCandy];
    }

    public List<GameObject> GetCandies()
    {
        return candies;
    }

    public void ClearCandies()
    {
        candies.Clear();
    }

    public void ProceedLeft()
    {
        if (!cancelMove)
        {
            // The step size comes from Controller.moveAmount; the y and z of the shape are
            // unchanged.
            moveAmount = new Vector3(-Controller.moveAmount, 0, 0);
            Move();
            // A step left frees the right side, so the earlier block on moving right is lifted.
            canMoveRight = true;
        }
    }

    public void ProceedRight()
    {
        if (!cancelMove)
        {
            moveAmount = new Vector3(Controller.moveAmount, 0, 0);
            Move();
            canMoveLeft = true;
        }
    }

    public void Move()
    {
        GameObject.Find("AudioPlayer").transform.Find("MoveCandies").GetComponent<AudioSource>().Play();
        // The candies are shifted one by one by the same amount, which keeps their offsets from
        // the parent.
        transform.position += moveAmount;
        for (int i = 0; i < candies.Count; i++)
        {
            candies[i].transform.position += moveAmount;
        }
    }

    public void CheckLeftCenter(GameObject candy)
    {
        // The ray starts at the candy centre but at the parent's depth, and any collider closer
        // than 0.5 blocks a left move.
        Vector3 left3 = new Vector3(candy.transform.position.x, candy.transform.position.y, transform.position.z);
        if (Physics.Raycast(left3, Vector3.left, out hit3))
        {
            if(hit3.distance < 0.5f)
                canMoveLeft = false;
        }
    }

    public void CheckLeft(GameObject candy) // Check candy to left
    {        
        // Three rays are cast, 0.27 below, 0.27 above and at the candy centre; for a candy at y =
        // 2.0 they start at 1.73, 2.27 and 2.0, and any one hit under 0.5 is enough to block.
        Vector3 left = new Vector3(candy.transform.position.x, candy.transform.position.y - 0.27f, transform.position.z);
        if (Physics.Raycast(left, Vector3.left, out hit))
        {
            if (hit.distance < 0.5f)
            {
                canMoveLeft = false;
            }
        }

        Vector3 left2 = new Vector3(candy.transform.position.x, candy.transform.position.y + 0.27f, transform.position.z);
        if (Physics.Raycast(left2, Vector3.left, out hit2))
        {
            if (hit2.distance < 0.5f)
            {
                canMoveLeft = false;
            }
        }

        Vector3 left3 = new Vector3(candy.transform.position.x, candy.transform.position.y, transform.position.z);
        if (Physics.Raycast(left3, Vector3.left, out hit3))
        {
            if (hit3.distance < 0.5f)
            {
                canMoveLeft = false;
            }
        }
    }

    public void CheckRightCenter(GameObject candy) // Check candy to right
    {
        // Unlike the left check, this ray keeps the candy's own z.
        Vector3 right3 = new Vector3(candy.transform.position.x, candy.transform.position.y, candy.transform.position.z);
        if (Physics.Raycast(right3, Vector3.right, out hit3))
        {
            if (hit3.distance < 0.5f)
                canMoveRight = false;
        }
    }

    /// <summary>
    /// Mirrors CheckLeft with the same three heights and 0.5 limit, but casts rightward at the
    /// candy's own depth.
    /// </summary>
    public void CheckRight(GameObject candy) // Check candy to right
    {
        Vector3 right = new Vector3(candy.transform.position.x, candy.transform.position.y - 0.27f, candy.transform.position.z);
        if (Physics.Raycast(right, Vector3.right, out hit))
        {
            if (hit.distance < 0.5f)
            {
                canMoveRight = false;
            }
        }

        Vector3 right2 = new Vector3(candy.transform.position.x, candy.transform.position.y + 0.27f, candy.transform.position.z);
        if (Physics.Raycast(right2, Vector3.right, out hit2))
        {
            if (hit2.distance < 0.5f)
            {
                canMoveRight = false;
            }
        }

        Vector3 right3 = new Vector3(candy.transform.position.x, candy.transform.position.y, candy.transform.position.z);
        if (Physics.Raycast(right3, Vector3.right, out hit3))
        {
            if (hit3.distance < 0.5f)
            {
                canMoveRight = false;
            }
        }
    }
}
