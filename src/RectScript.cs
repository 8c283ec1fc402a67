/*
 * Builds a piece of six candies in two columns or two rows on a grid of 0.5-unit cells, then moves
 * it sideways or turns it a quarter turn. Start spawns the candies around the object's pivot in
 * one of two layouts, chosen by the object's name. It stores them in candy1–candy6 and in the
 * inherited candies list. MoveRight and MoveLeft use the shape kind and the inherited order value
 * to pick the candies on the leading edge, check each one, and proceed only if the flag is still
 * set. CheckAndRotate moves every candy by hand, so the per-order candy tables in all three
 * methods must agree.
 */
using UnityEngine;

public class RectScript : ShapeParent
{
    /// <summary>
    /// Set at runtime by Start and left out of serialization. The numbering is fixed by Start's
    /// spawn layout, and every per-order table below refers to candies by these numbers.
    /// </summary>
    [System.NonSerialized]
    public GameObject candy1;
    [System.NonSerialized]
    public GameObject candy2;
    [System.NonSerialized]
    public GameObject candy3;
    [System.NonSerialized]
    public GameObject candy4;
    [System.NonSerialized]
    public GameObject candy5;
    [System.NonSerialized]
    public GameObject candy6;
    /// <summary>
    /// Found by tag in Start. If no object has the tag, or it lacks a CandySpawnInterface, the
    /// GetComponent chain in Start throws.
    /// </summary>
    GameObject candyInterface;

    /// <summary>
    /// Spawn targets and rotation targets. CheckAndRotate recomputes location1–4 from the current
    /// pivot before every use, even when the rotation is refused, so no step depends on their old
    /// values.
    /// </summary>
    Vector3 location1;
    Vector3 location2;
    Vector3 location3;
    Vector3 location4;
    Vector3 location5;
    Vector3 location6;

    // Use this for initialization
    void Start()
    {
        candyInterface = GameObject.FindGameObjectWithTag("candyInterface");
        // This is set before any SelectCandies call below, keeping the spawn calls after it.
        availableCandies = candyInterface.GetComponent<CandySpawnInterface>().availableCandies;

        // The four candies shared by both layouts sit a quarter unit from the pivot. For a pivot
        // at (0,0) these are (-.25,-.25), (.25,-.25), (-.25,.25) and (.25,.25), filling the four
        // cells that meet at the pivot.
        location1 = new Vector3(transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
        location2 = new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
        location3 = new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
        location4 = new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

        // Unity appends "(Clone)" to instantiated objects' names. So only an instance of a prefab
        // named RectVert gets the vertical layout, and any other name, including an object placed
        // directly in the scene, is treated as horizontal.
        if (gameObject.name == "RectVert(Clone)")
        {
            // In the vertical layout candy5 and candy6 form a third row on top, at y+.75. The
            // block then spans from y-.25 to y+.75, and the pivot is not its centre.
            location5 = new Vector3(transform.position.x - .25f, transform.position.y + .75f, transform.position.z);
            location6 = new Vector3(transform.position.x + .25f, transform.position.y + .75f, transform.position.z);
        }
        else
        {
            // In the horizontal layout candy5 (upper) and candy6 (lower) form a third column on
            // the right, at x+.75.
            location5 = new Vector3(transform.position.x + .75f, transform.position.y + .25f, transform.position.z);
            location6 = new Vector3(transform.position.x + .75f, transform.position.y - .25f, transform.position.z);
        }

        // Each candy gets its own SelectCandies call, and the candies are not parented to this
        // object. Turning this transform later does not carry them along, which is why
        // CheckAndRotate places each one explicitly.
        candy1 = Instantiate(SelectCandies(), location1, transform.rotation);
        candy2 = Instantiate(SelectCandies(), location2, transform.rotation);
        candy3 = Instantiate(SelectCandies(), location3, transform.rotation);
        candy4 = Instantiate(SelectCandies(), location4, transform.rotation);
        candy5 = Instantiate(SelectCandies(), location5, transform.rotation);
        candy6 = Instantiate(SelectCandies(), location6, transform.rotation);
        // The list receives candy1 to candy6 in that order, so list index i holds candy i+1.
        candies.Add(candy1);
        candies.Add(candy2);
        candies.Add(candy3);
        candies.Add(candy4);
        candies.Add(candy5);
        candies.Add(candy6);
    }

    void MoveRight()
    {
        // The flag is reset to true on every call. Nothing in this class clears it, so only the
        // CheckRight calls below can stop ProceedRight.
        canMoveRight = true;
        if (gameObject.name == "RectVert(Clone)")
        {
            // Vertical order 1 is Start's layout, where candy2, candy4 and candy6 make up the
            // right column at x+.25.
            if (order == 1)
            {
                CheckRight(candy2);
                CheckRight(candy4);
                CheckRight(candy6);
            }
            else if (order == 2)
            {
                // The vertical order-1 rotation leaves candy5 and candy6 alone in the right
                // column, one cell right of the shifted pivot. Only those two face right.
                CheckRight(candy5);
                CheckRight(candy6);
            }
            else if (order == 3)
            {
                // After the vertical order-2 rotation the right column is candy1, candy3 and
                // candy5.
                CheckRight(candy1);
                CheckRight(candy3);
                CheckRight(candy5);
            }
            else
            {
                CheckRight(candy1);
                CheckRight(candy2);
            }
        }
        else
        {
            // Horizontal order 1 is Start's layout, where candy5 and candy6 form the right column
            // at x+.75.
            if (order == 1)
            {
                CheckRight(candy5);
                CheckRight(candy6);
            }
            else if (order == 2)
            {
                // After the horizontal order-1 rotation, candy3, candy4 and candy5 stand in a
                // column at x+.25 from the pivot, which has moved down half a unit.
                CheckRight(candy3);
                CheckRight(candy4);
                CheckRight(candy5);
            }
            else if (order == 3)
            {
                CheckRight(candy1);
                CheckRight(candy3);
            }
            else
            {
                // After the horizontal order-3 rotation, candy1, candy2 and candy6 make up the
                // right column at x+.25.
                CheckRight(candy1);
                CheckRight(candy2);
                CheckRight(candy6);
            }
        }
        if (canMoveRight)
        {
            ProceedRight();
        }
    }

    void MoveLeft()
    {
        // This mirrors MoveRight. The candies checked for each order are the opposite column of
        // that order's layout, so a change to one table needs the matching change in the other.
        canMoveLeft = true;
        if (gameObject.name == "RectVert(Clone)")
        {
            if (order == 1)
            {
                CheckLeft(candy1);
                CheckLeft(candy3);
                CheckLeft(candy5);
            }
            else if (order == 2)
            {
                // After the vertical order-1 rotation, candy1 and candy2 sit at x-.75 from the
                // shifted pivot, making the left column.
                CheckLeft(candy1);
                CheckLeft(candy2);
            }
            else if (order == 3)
            {
                CheckLeft(candy2);
                CheckLeft(candy4);
                CheckLeft(candy6);
            }
            else
            {
                CheckLeft(candy5);
                CheckLeft(candy6);
            }
        }
        else
        {
            if (order == 1)
            {
                CheckLeft(candy1);
                CheckLeft(candy3);
            }
            else if (order == 2)
            {
                CheckLeft(candy1);
                CheckLeft(candy2);
                CheckLeft(candy6);
            }
            else if (order == 3)
            {
                // After the horizontal order-2 rotation, candy5 and candy6 sit at x-.75. That
                // rotation leaves the pivot unchanged.
                CheckLeft(candy5);
                CheckLeft(candy6);
            }
            else
            {
                CheckLeft(candy3);
                CheckLeft(candy4);
                CheckLeft(candy5);
            }
        }
        if (canMoveLeft)
        {
            ProceedLeft();
        }
    }

    void Rotate()
    { 
        // Delegates entirely to CheckAndRotate. A blocked rotation produces no effect and no
        // signal.
        CheckAndRotate();       
    }

    /// <summary>
    /// Each branch works out the candies' new cells from the current pivot and probes only the two
    /// new cells outside the piece's present footprint. If both probes are empty it moves all six
    /// candies, turns the object 90 degrees about z, shifts the pivot and calls SwitchOrder.
    /// Otherwise nothing visible changes and order keeps its value.
    /// </summary>
    void CheckAndRotate()
    {
        if (gameObject.name == "RectVert(Clone)")
        {
            if (order == 1)
            {
                location1 = new Vector3(transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
                location2 = new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
                location3 = new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
                location4 = new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

                // Each probe is a sphere of radius .1 at a cell centre, small enough to stay
                // inside one 0.5-unit cell. Any collider found there blocks the turn.
                Collider[] col = Physics.OverlapSphere(new Vector3(transform.position.x + .75f, transform.position.y + .25f, transform.position.z), .1f);
                Collider[] col1 = Physics.OverlapSphere(new Vector3(transform.position.x + .75f, transform.position.y - .25f, transform.position.z), .1f);
                if (col.Length == 0 && col1.Length == 0)
                {            
                    // For a pivot at (2,3), candy5 and candy6 move to (2.75,3.25) and (2.75,2.75),
                    // and the other four rotate within the 2x2 square around (2,3). The piece
                    // becomes three columns wide and two rows tall.
                    candy1.transform.position = location3;
                    candy2.transform.position = location1;
                    candy3.transform.position = location4;
                    candy4.transform.position = location2;
                    candy5.transform.position = new Vector3(transform.position.x + .75f, transform.position.y + .25f, transform.position.z);
                    candy6.transform.position = new Vector3(transform.position.x + .75f, transform.position.y - .25f, transform.position.z);

                    // The candies are moved before the pivot shift, because their targets use the
                    // pre-shift position. Doing the shift first would offset every candy by half a
                    // unit. With the pivot at (2,3), the shift moves it to (2.5,3).
                    transform.Rotate(0, 0, 90);
                    transform.position = new Vector3(transform.position.x + .5f, transform.position.y, transform.position.z);
                    SwitchOrder();
                }
            }
            else if (order == 2)
            {
                // At order 2 the vertical piece's 2x2 square lies left of the pivot, so
                // location1–4 are centred on x-.5 rather than on the pivot.
                location1 = new Vector3(transform.position.x - .75f, transform.position.y - .25f, transform.position.z);
                location2 = new Vector3(transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
                location3 = new Vector3(transform.position.x - .75f, transform.position.y + .25f, transform.position.z);
                location4 = new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);

                // The new cells are the row below the left square, at y-.75.
                Collider[] col = Physics.OverlapSphere(new Vector3(transform.position.x - .75f, transform.position.y - .75f, transform.position.z), .1f);
                Collider[] col1 = Physics.OverlapSphere(new Vector3(transform.position.x - .25f, transform.position.y - .75f, transform.position.z), .1f);
                if (col.Length == 0 && col1.Length == 0)
                {
                    candy1.transform.position = location4;
                    candy2.transform.position = location3;
                    candy3.transform.position = location2;
                    candy4.transform.position = location1;
                    candy5.transform.position = new Vector3(transform.position.x - .25f, transform.position.y - .75f, transform.position.z);
                    candy6.transform.position = new Vector3(transform.position.x - .75f, transform.position.y - .75f, transform.position.z);
                    transform.Rotate(0f, 0f, 90f);
                    // Moving the pivot back by .5 makes candy1 and candy3 the right column at
                    // x+.25, matching the order-3 tables.
                    transform.position = new Vector3(transform.position.x - .5f, transform.position.y, transform.position.z);
                    SwitchOrder();
                }
            }
            else if (order == 3)
            {
                location1 = new Vector3(transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
                location2 = new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
                location3 = new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
                location4 = new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

                // The new cells are a column to the left at x-.75.
                Collider[] col = Physics.OverlapSphere(new Vector3(transform.position.x - .75f, transform.position.y - .25f, transform.position.z), .1f);
                Collider[] col1 = Physics.OverlapSphere(new Vector3(transform.position.x - .75f, transform.position.y + .25f, transform.position.z), .1f);
                if (col.Length == 0 && col1.Length == 0)
                {
                    candy1.transform.position = location2;
                    candy2.transform.position = location4;
                    candy3.transform.position = location1;
                    candy4.transform.position = location3;
                    candy5.transform.position = new Vector3(transform.position.x - .75f, transform.position.y - .25f, transform.position.z);
                    candy6.transform.position = new Vector3(transform.position.x - .75f, transform.position.y + .25f, transform.position.z);
                    transform.Rotate(0f, 0f, 90f);
                    transform.position = new Vector3(transform.position.x - .5f, transform.position.y, transform.position.z);
                    SwitchOrder();
                }
            }
            else
            {
                // At order 4 the square lies right of the pivot, so location1–4 are centred on
                // x+.5.
                location1 = new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
                location2 = new Vector3(transform.position.x + .75f, transform.position.y - .25f, transform.position.z);
                location3 = new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);
                location4 = new Vector3(transform.position.x + .75f, transform.position.y + .25f, transform.position.z);

                Collider[] col = Physics.OverlapSphere(new Vector3(transform.position.x + .75f, transform.position.y + .75f, transform.position.z), .1f);
                Collider[] col1 = Physics.OverlapSphere(new Vector3(transform.position.x + .25f, transform.position.y + .75f, transform.position.z), .1f);
                if (col.Length == 0 && col1.Length == 0)
                {
                    // The candies return to Start's vertical layout relative to the pivot after
                    // the shift below, so four successful turns bring back the starting
                    // arrangement.
                    candy1.transform.position = location1;
                    candy2.transform.position = location2;
                    candy3.transform.position = location3;
                    candy4.transform.position = location4;
                    candy5.transform.position = new Vector3(transform.position.x + .25f, transform.position.y + .75f, transform.position.z);
                    candy6.transform.position = new Vector3(transform.position.x + .75f, transform.position.y + .75f, transform.position.z);
                    transform.Rotate(0f, 0f, 90f);
                    transform.position = new Vector3(transform.position.x + .5f, transform.position.y, transform.position.z);
                    SwitchOrder();
                }
            }
        }
        else
        {
            if (order == 1)
            {
                location1 = new Vector3(transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
                location2 = new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
                location3 = new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
                location4 = new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

                // The horizontal piece turns into the row beneath its current square, probing
                // (x±.25, y-.75).
                Collider[] col = Physics.OverlapSphere(new Vector3(transform.position.x + .25f, transform.position.y - .75f, transform.position.z), .1f);
                Collider[] col1 = Physics.OverlapSphere(new Vector3(transform.position.x - .25f, transform.position.y - .75f, transform.position.z), .1f);
                if (col.Length == 0 && col1.Length == 0)
                {
                    candy1.transform.position = location3;
                    candy2.transform.position = location1;
                    candy3.transform.position = location4;
                    candy4.transform.position = location2;
                    candy5.transform.position = new Vector3(transform.position.x + .25f, transform.position.y - .75f, transform.position.z);
                    candy6.transform.position = new Vector3(transform.position.x - .25f, transform.position.y - .75f, transform.position.z);

                    transform.Rotate(0, 0, 90);
                    // The pivot drops by .5, so the piece's three rows now span y-.25 to y+.75
                    // around the new pivot.
                    transform.position = new Vector3(transform.position.x, transform.position.y - .5f, transform.position.z);
                    SwitchOrder();
                }
            }
            else if (order == 2)
            {
                location1 = new Vector3(transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
                location2 = new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
                location3 = new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
                location4 = new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

                // The new cells are a column to the left at x-.75. Because the pivot is unchanged
                // afterwards, candy5 and candy6 end up left of it.
                Collider[] col = Physics.OverlapSphere(new Vector3(transform.position.x - .75f, transform.position.y - .25f, transform.position.z), .1f);
                Collider[] col1 = Physics.OverlapSphere(new Vector3(transform.position.x - .75f, transform.position.y + .25f, transform.position.z), .1f);
                if (col.Length == 0 && col1.Length == 0)
                {
                    candy1.transform.position = location4;
                    candy2.transform.position = location3;
                    candy3.transform.position = location2;
                    candy4.transform.position = location1;
                    candy5.transform.position = new Vector3(transform.position.x - .75f, transform.position.y - .25f, transform.position.z);
                    candy6.transform.position = new Vector3(transform.position.x - .75f, transform.position.y + .25f, transform.position.z);
                    transform.Rotate(0f, 0f, 90f);
                    // The position is reassigned to itself, so this turn leaves the pivot in
                    // place.
                    transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                    SwitchOrder();
                }
            }
            else if (order == 3)
            {
                location1 = new Vector3(transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
                location2 = new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
                location3 = new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
                location4 = new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

                // The new cells are the row above, at y+.75, and the pivot then rises by .5.
                Collider[] col = Physics.OverlapSphere(new Vector3(transform.position.x - .25f, transform.position.y + .75f, transform.position.z), .1f);
                Collider[] col1 = Physics.OverlapSphere(new Vector3(transform.position.x + .25f, transform.position.y + .75f, transform.position.z), .1f);
                if (col.Length == 0 && col1.Length == 0)
                {
                    candy1.transform.position = location2;
                    candy2.transform.position = location4;
                    candy3.transform.position = location1;
                    candy4.transform.position = location3;
                    candy5.transform.position = new Vector3(transform.position.x - .25f, transform.position.y + .75f, transform.position.z);
                    candy6.transform.position = new Vector3(transform.position.x + .25f, transform.position.y + .75f, transform.position.z);

                    transform.Rotate(0, 0, 90);
                    transform.position = new Vector3(transform.position.x, transform.position.y + .5f, transform.position.z);
                    SwitchOrder();
                }
            }
            else
            {
                location1 = new Vector3(transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
                location2 = new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
                location3 = new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
                location4 = new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

                // These are the same two cells Start gives candy5 and candy6. This turn restores
                // Start's horizontal layout without moving the pivot.
                Collider[] col = Physics.OverlapSphere(new Vector3(transform.position.x + .75f, transform.position.y + .25f, transform.position.z), .1f);
                Collider[] col1 = Physics.OverlapSphere(new Vector3(transform.position.x + .75f, transform.position.y - .25f, transform.position.z), .1f);
                if (col.Length == 0 && col1.Length == 0)
                {
                    candy1.transform.position = location1;
                    candy2.transform.position = location2;
                    candy3.transform.position = location3;
                    candy4.transform.position = location4;
                    candy5.transform.position = new Vector3(transform.position.x + .75f, transform.position.y + .25f, transform.position.z);
                    candy6.transform.position = new Vector3(transform.position.x + .75f, transform.position.y - .25f, transform.position.z);

                    transform.Rotate(0f, 0f, 90f);
                    transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                    SwitchOrder();
                }
            }
        }
    }
}
