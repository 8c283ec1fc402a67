/*
 * Builds and steers a four-candy L piece on a 0.5 grid. On start it spawns three candies stacked
 * in a column, with the fourth beside the bottom one: to the right for an object named
 * "RightL(Clone)" and to the left otherwise. A horizontal move tests only the candies on the
 * leading edge for the current order value, then calls the shared proceed step. A rotation probes
 * the three cells that candy1, candy3 and candy4 would take around candy2, moves them there, turns
 * the piece and switches the order. MoveRight, MoveLeft and CheckAndRotate all pick candies by the
 * same pairing of candy role and order value, so that pairing must stay in step across all three.
 */
using UnityEngine;

public class LScript : ShapeParent 
{
	/// <summary>
	/// Unity does not serialize these, so they hold no saved value. Each is set in Start and keeps
	/// the same grid role afterwards; candy2 is the pivot that rotation never moves.
	/// </summary>
	[System.NonSerialized]
	public GameObject candy1;
	[System.NonSerialized]
	public GameObject candy2;
	[System.NonSerialized]
	public GameObject candy3;
	[System.NonSerialized]
	public GameObject candy4;
	/// <summary>
	/// Found by tag in Start and used only to copy availableCandies. Start therefore needs an
	/// object tagged "candyInterface" that carries a CandySpawnInterface.
	/// </summary>
	private GameObject candyInterface;
	/// <summary>
	/// Spawn points are computed once in Start. Later moves and rotations place candies directly
	/// and never read these again.
	/// </summary>
	private Vector3 location1;
	private Vector3 location2;
	private Vector3 location3;
	private Vector3 location4;
	private Vector3 newPos;
		
	void Start()
	{
		candyInterface = GameObject.FindGameObjectWithTag ("candyInterface");
		availableCandies = candyInterface.GetComponent<CandySpawnInterface> ().availableCandies;
		// The origin shifts left by 0.25 before the spawn points are taken from it. For example,
		// an origin at (0,0) becomes (-0.25,0), which gives candies at (-0.25,0.75), (-0.25,0.25)
		// and (-0.25,-0.25), plus a fourth at (0.25,-0.25) for the right-hand shape or
		// (-0.75,-0.25) for the left-hand one.
		newPos = new Vector3 (transform.position.x - 0.25f, transform.position.y, transform.position.z);
		transform.position = newPos;
		location1 = new Vector3 (transform.position.x, transform.position.y + 0.75f, transform.position.z);
		location2 = new Vector3 (transform.position.x, transform.position.y + 0.25f, transform.position.z);
		location3 = new Vector3 (transform.position.x, transform.position.y - 0.25f, transform.position.z);
		// Only this exact clone name selects the right-hand foot; any other name builds the
		// left-hand shape.
		if (gameObject.name == "RightL(Clone)") {
			location4 = new Vector3 (transform.position.x + 0.5f, transform.position.y - 0.25f, transform.position.z);
		} else {
			location4 = new Vector3 (transform.position.x - 0.5f, transform.position.y - 0.25f, transform.position.z);
		}
		// SelectCandies is called once per candy, so the four can differ. They are added to
		// candies in role order 1 to 4.
		candy1 = Instantiate (SelectCandies (), location1, transform.rotation);
		candy2 = Instantiate (SelectCandies (), location2, transform.rotation);
		candy3 = Instantiate (SelectCandies (), location3, transform.rotation);
		candy4 = Instantiate (SelectCandies (), location4, transform.rotation);
		candies.Add (candy1);
		candies.Add (candy2);
		candies.Add (candy3);
		candies.Add (candy4);
	}

	/// <summary>
	/// Resets canMoveRight before testing, so a block from an earlier attempt does not persist.
	/// ProceedRight runs only if the flag is still true after every test on this path.
	/// </summary>
	private void MoveRight()
	{
		canMoveRight = true;
		if (gameObject.name == "RightL(Clone)") {
			// Only candies whose right side is not covered by another candy of this piece are
			// tested. For example, in order 1 of the right-hand shape, which matches the layout
			// Start builds, candy3 is skipped because candy4 sits directly to its right.
			if (order == 1) {
				CheckRight (candy1);
				CheckRightCenter (candy2);
				CheckRight (candy4);
			} else if (order == 2) {
				CheckRight (candy1);
				CheckRightCenter (candy4);
			} else if (order == 3) {
				CheckRight (candy1);
				CheckRight (candy2);
				CheckRight (candy3);
			} else {
				CheckRight (candy3);
				CheckRight (candy4);
			}
		} else {
			if (order == 1) {
				CheckRight (candy1);
				CheckRight (candy2);
				CheckRight (candy3);
			} else if (order == 2) {
				CheckRight (candy1);
				CheckRightCenter (candy4);
			} else if (order == 3) {
				CheckRight (candy1);
				CheckRightCenter (candy2);
				CheckRight (candy4);
			} else {
				CheckRight (candy3);
				CheckRight (candy4);
			}
		} 
		if (canMoveRight) {
			ProceedRight ();
		}
	}

	/// <summary>
	/// Mirrors MoveRight, testing only candies with an open left side. ProceedLeft runs only if
	/// canMoveLeft is still true after those tests.
	/// </summary>
	private void MoveLeft()
	{
		canMoveLeft = true;
		if(gameObject.name == "RightL(Clone)")
		{
			if (order == 1) {
				// Here the whole column faces left and candy4 is tucked behind candy3, so only the
				// column is tested. In the left-hand shape below, candy4 juts out left of candy3,
				// so candy4 is tested in place of candy3.
				CheckLeft (candy1);
				CheckLeft(candy2);
				CheckLeft(candy3);
			} else if (order == 2) {
				CheckLeft (candy3);
				CheckLeft(candy4);
			} else if (order == 3) {
				CheckLeft(candy1);
				CheckLeftCenter(candy2);
				CheckLeft (candy4);
			} else {
				CheckLeft (candy1);
				CheckLeftCenter(candy4);
			}
		}
		else{
			if (order == 1) {
				CheckLeft (candy1);
				CheckLeftCenter(candy2);
				CheckLeft (candy4);
			} else if (order == 2) {
				CheckLeft (candy3);
				CheckLeft(candy4);
			} else if (order == 3) {
				CheckLeft(candy1);
				CheckLeft(candy2);
				CheckLeft(candy3);
			} else {
				CheckLeft (candy1);
				CheckLeftCenter(candy4);
			}
		}
		if (canMoveLeft) {
			ProceedLeft ();
		}
	}

	/// <summary>
	/// A blocked turn leaves position, candies and order unchanged.
	/// </summary>
	private void Rotate()
	{
		CheckAndRotate ();		
	}

	/// <summary>
	/// The probes use 0.1-radius spheres, so a probe reports only colliders that reach within 0.1
	/// of the target cell centre. If any of the three finds a collider, nothing changes;
	/// SwitchOrder is called only after a completed turn.
	/// </summary>
	private void CheckAndRotate()
	{
		if (gameObject.name == "RightL(Clone)") {
			// Trace for a right-hand shape with its origin at (0,0): the candies at (0,0.75),
			// (0,0.25), (0,-0.25) and (0.5,-0.25) become candy3 (-0.5,0.25), candy4 (-0.5,-0.25)
			// and candy1 (0.5,0.25). This forms a row through candy2 at (0,0.25), and the origin
			// then moves to (-0.25,0.25).
			if (order == 1) { //collison at up-left and up-right
				Collider[] c1 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.5f, transform.position.y + 0.25f, transform.position.z), 0.1f);
				Collider[] c2 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.5f, transform.position.y - 0.25f, transform.position.z), 0.1f);
				Collider[] c3 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.5f, transform.position.y + 0.25f, transform.position.z), 0.1f);
				if (c1.Length == 0 && c2.Length == 0 && c3.Length == 0) {
					candy3.transform.position = new Vector3 (transform.position.x - 0.5f, transform.position.y + 0.25f, transform.position.z);
					candy4.transform.position = new Vector3 (transform.position.x - 0.5f, transform.position.y - 0.25f, transform.position.z);
					candy1.transform.position = new Vector3 (transform.position.x + 0.5f, transform.position.y + 0.25f, transform.position.z);
					transform.Rotate (0, 0, -90);
					// The candy targets are computed from the origin before this shift, so the
					// shift must come after the candies are placed. The next branch's offsets are
					// measured from the shifted origin.
					transform.position = new Vector3 (transform.position.x - 0.25f, transform.position.y + 0.25f, transform.position.z);
					SwitchOrder ();
				}
			} else if (order == 2) { //collison at right-up and right-down
				// Continuing the trace from origin (-0.25,0.25): candy1 goes to (0,-0.25), candy3
				// to (0,0.75) and candy4 to (-0.5,0.75). This gives a column through candy2 with
				// the foot left of its top, and the origin moves to (0,0.5).
				Collider[] c1 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.25f, transform.position.y - 0.5f, transform.position.z), 0.1f);
				Collider[] c2 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.25f, transform.position.y + 0.5f, transform.position.z), 0.1f);
				Collider[] c3 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.25f, transform.position.y + 0.5f, transform.position.z), 0.1f);
				if (c1.Length == 0 && c2.Length == 0 && c3.Length == 0) {
					candy1.transform.position = new Vector3 (transform.position.x + 0.25f, transform.position.y - 0.5f, transform.position.z);
					candy3.transform.position = new Vector3 (transform.position.x + 0.25f, transform.position.y + 0.5f, transform.position.z);
					candy4.transform.position = new Vector3 (transform.position.x - 0.25f, transform.position.y + 0.5f, transform.position.z);
					transform.Rotate (0, 0, -90);
					// Across orders 1 to 4 the origin shifts are (-0.25,+0.25), (+0.25,+0.25),
					// (+0.25,-0.25) and (-0.25,-0.25). They cancel, so in the trace four turns
					// take the origin back to (0,0) and every candy back to its starting cell.
					transform.position = new Vector3 (transform.position.x + 0.25f, transform.position.y + 0.25f, transform.position.z);
					SwitchOrder ();
				}
			} else if (order == 3) { //collison at down-left and down-right
				Collider[] c1 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.5f, transform.position.y - 0.25f, transform.position.z), 0.1f);
				Collider[] c2 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.5f, transform.position.y - 0.25f, transform.position.z), 0.1f);
				Collider[] c3 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.5f, transform.position.y + 0.25f, transform.position.z), 0.1f);
				if (c1.Length == 0 && c2.Length == 0 && c3.Length == 0) {
					candy1.transform.position = new Vector3 (transform.position.x - 0.5f, transform.position.y - 0.25f, transform.position.z);
					candy3.transform.position = new Vector3 (transform.position.x + 0.5f, transform.position.y - 0.25f, transform.position.z);
					candy4.transform.position = new Vector3 (transform.position.x + 0.5f, transform.position.y + 0.25f, transform.position.z);
					transform.Rotate (0, 0, -90);
					transform.position = new Vector3 (transform.position.x + 0.25f, transform.position.y - 0.25f, transform.position.z);
					SwitchOrder ();
				}
			} else { //collison at left-up and left-down
				Collider[] c1 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.25f, transform.position.y + 0.5f, transform.position.z), 0.1f);
				Collider[] c2 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.25f, transform.position.y - 0.5f, transform.position.z), 0.1f);
				Collider[] c3 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.25f, transform.position.y - 0.5f, transform.position.z), 0.1f);
				if (c1.Length == 0 && c2.Length == 0 && c3.Length == 0) {
					candy1.transform.position = new Vector3 (transform.position.x - 0.25f, transform.position.y + 0.5f, transform.position.z);
					candy3.transform.position = new Vector3 (transform.position.x - 0.25f, transform.position.y - 0.5f, transform.position.z);
					candy4.transform.position = new Vector3 (transform.position.x + 0.25f, transform.position.y - 0.5f, transform.position.z);
					transform.Rotate (0, 0, -90);
					transform.position = new Vector3 (transform.position.x - 0.25f, transform.position.y - 0.25f, transform.position.z);
					SwitchOrder ();
				}
			}
		} else {
			// The left-hand shape probes the same cells as the right-hand one for candy1 and
			// candy3. Only candy4's target differs: it sits on the opposite side of candy3's
			// target, here (-0.5,0.75) above it instead of (-0.5,-0.25) below.
			if (order == 1) { //collison at up-left and up-right
				Collider[] c1 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.5f, transform.position.y + 0.25f, transform.position.z), 0.1f);
				Collider[] c2 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.5f, transform.position.y + 0.75f, transform.position.z), 0.1f);
				Collider[] c3 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.5f, transform.position.y + 0.25f, transform.position.z), 0.1f);
				if (c1.Length == 0 && c2.Length == 0 && c3.Length == 0) {
					candy3.transform.position = new Vector3 (transform.position.x - 0.5f, transform.position.y + 0.25f, transform.position.z);
					candy4.transform.position = new Vector3 (transform.position.x - 0.5f, transform.position.y + 0.75f, transform.position.z);
					candy1.transform.position = new Vector3 (transform.position.x + 0.5f, transform.position.y + 0.25f, transform.position.z);
					transform.Rotate (0, 0, -90);
					transform.position = new Vector3 (transform.position.x - 0.25f, transform.position.y + 0.25f, transform.position.z);
					SwitchOrder ();
				}
			} else if (order == 2) { //collison at right-up and right-down
				Collider[] c1 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.25f, transform.position.y - 0.5f, transform.position.z), 0.1f);
				Collider[] c2 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.25f, transform.position.y + 0.5f, transform.position.z), 0.1f);
				Collider[] c3 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.75f, transform.position.y + 0.5f, transform.position.z), 0.1f);
				if (c1.Length == 0 && c2.Length == 0 && c3.Length == 0) {
					candy1.transform.position = new Vector3 (transform.position.x + 0.25f, transform.position.y - 0.5f, transform.position.z);
					candy3.transform.position = new Vector3 (transform.position.x + 0.25f, transform.position.y + 0.5f, transform.position.z);
					candy4.transform.position = new Vector3 (transform.position.x + 0.75f, transform.position.y + 0.5f, transform.position.z);
					transform.Rotate (0, 0, -90);
					transform.position = new Vector3 (transform.position.x + 0.25f, transform.position.y + 0.25f, transform.position.z);
					SwitchOrder ();
				}
			} else if (order == 3) { //collison at down-left and down-right
				Collider[] c1 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.5f, transform.position.y - 0.25f, transform.position.z), 0.1f);
				Collider[] c2 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.5f, transform.position.y - 0.25f, transform.position.z), 0.1f);
				Collider[] c3 = Physics.OverlapSphere (new Vector3 (transform.position.x + 0.5f, transform.position.y - 0.75f, transform.position.z), 0.1f);
				if (c1.Length == 0 && c2.Length == 0 && c3.Length == 0) {
					candy1.transform.position = new Vector3 (transform.position.x - 0.5f, transform.position.y - 0.25f, transform.position.z);
					candy3.transform.position = new Vector3 (transform.position.x + 0.5f, transform.position.y - 0.25f, transform.position.z);
					candy4.transform.position = new Vector3 (transform.position.x + 0.5f, transform.position.y - 0.75f, transform.position.z);
					transform.Rotate (0, 0, -90);
					transform.position = new Vector3 (transform.position.x + 0.25f, transform.position.y - 0.25f, transform.position.z);
					SwitchOrder ();
				}
			} else { //collison at left-up and left-down
				Collider[] c1 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.25f, transform.position.y + 0.5f, transform.position.z), 0.1f);
				Collider[] c2 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.25f, transform.position.y - 0.5f, transform.position.z), 0.1f);
				Collider[] c3 = Physics.OverlapSphere (new Vector3 (transform.position.x - 0.75f, transform.position.y - 0.5f, transform.position.z), 0.1f);
				if (c1.Length == 0 && c2.Length == 0 && c3.Length == 0) {
					candy1.transform.position = new Vector3 (transform.position.x - 0.25f, transform.position.y + 0.5f, transform.position.z);
					candy3.transform.position = new Vector3 (transform.position.x - 0.25f, transform.position.y - 0.5f, transform.position.z);
					candy4.transform.position = new Vector3 (transform.position.x - 0.75f, transform.position.y - 0.5f, transform.position.z);
					transform.Rotate (0, 0, -90);
					transform.position = new Vector3 (transform.position.x - 0.25f, transform.position.y - 0.25f, transform.position.z);
					SwitchOrder ();
				}
			}
		}
	}
}
