/*
 * Builds a two-by-two block of candies around this object and keeps its side checks and rotation
 * in step with which candy sits at which corner. Start reads the available candies from the object
 * tagged candyInterface, places one SelectCandies result at each corner and adds all four to the
 * inherited candies list. The inherited order value names the current layout: MoveRight and
 * MoveLeft check the two candies in the leading column for that layout, and CheckAndRotate moves
 * every candy one corner clockwise and then calls SwitchOrder.
 */
using UnityEngine;

public class CubeScript : ShapeParent {

	/// <summary>
	/// NonSerialized keeps these public references out of the Inspector and serialized data, so
	/// they are only set once Start runs.
	/// </summary>
	[System.NonSerialized]
	public GameObject candy1, candy2, candy3, candy4;
	GameObject candyInterface;

	Vector3 location1;
	Vector3 location2;
	Vector3 location3;
	Vector3 location4;

	// Use this for initialization
	void Start () {
		candyInterface = GameObject.FindGameObjectWithTag ("candyInterface");
		availableCandies = candyInterface.GetComponent<CandySpawnInterface> ().availableCandies; /* Inform parent class of number of possible candies.*/

		// Each corner is a quarter unit off the centre, so neighbouring candies are half a unit
		// apart; a block centred at (1, 2) puts location1 at (0.75, 1.75) and location4 at (1.25,
		// 2.25).
		location1 = new Vector3 (transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
		location2 =  new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
		location3 =  new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
		location4 =  new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

		candy1 = Instantiate (SelectCandies (), location1, transform.rotation); /* Bottom left */
		candy2 = Instantiate (SelectCandies (), location2, transform.rotation); /* Bottom right */
		candy3 = Instantiate (SelectCandies (), location3, transform.rotation); /* Top left */
		candy4 = Instantiate (SelectCandies (), location4, transform.rotation); /* Top right */

		candies.Add (candy1); /* Add all the candies to the candies collection from base class */
		candies.Add (candy2);
		candies.Add (candy3);
		candies.Add (candy4);
	} // end Start

	void MoveRight () {
		// Reset before the checks so a blocked result from an earlier move does not carry over;
		// only the CheckRight calls below can clear it before the test.
		canMoveRight = true;

		// Each branch names the right-hand column for that layout, for example candy2 and candy4
		// in the layout Start builds.
		if (order == 1) {
			CheckRight (candy2);
			CheckRight (candy4);
		} else if (order == 2) {
			CheckRight (candy3);
			CheckRight (candy4);
		} else if (order == 3) {
			CheckRight (candy3);
			CheckRight (candy1);
		} else if (order == 4) {
			CheckRight (candy2);
			CheckRight (candy1);
		}

		if (canMoveRight) {
			ProceedRight ();
		}
	} // end MoveRight

	void MoveLeft () {
		canMoveLeft = true;

		// Mirror of MoveRight: order 1 has candy1 and candy3 in the left column.
		if (order == 1) {
			CheckLeft (candy1);
			CheckLeft (candy3);
		} else if (order == 2) {
			CheckLeft (candy2);
			CheckLeft (candy1);
		} else if (order == 3) {
			CheckLeft (candy4);
			CheckLeft (candy2);
		} else if (order == 4) {
			CheckLeft (candy3);
			CheckLeft (candy4);
		}

		if (canMoveLeft) {
			ProceedLeft ();
		}
	} // end MoveLeft

	void Rotate () {
		CheckAndRotate ();
	} // end Rotate

	void CheckAndRotate () {
		if (order == 1) {
			// Corners are recomputed from the current transform because the block may have moved
			// since Start.
			location1 = new Vector3 (transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
			location2 =  new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
			location3 =  new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
			location4 =  new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

			// Each candy steps one corner clockwise, bottom left to top left to top right to
			// bottom right; candy3 and candy4 then form the right column, which is what the order
			// 2 branches of MoveRight and MoveLeft check.
			candy1.transform.position = location3;
			candy2.transform.position = location1;
			candy3.transform.position = location4;
			candy4.transform.position = location2;

			SwitchOrder ();
		} else if (order == 2) {
			location1 = new Vector3 (transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
			location2 =  new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
			location3 =  new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
			location4 =  new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

			candy1.transform.position = location4;
			candy2.transform.position = location3;
			candy3.transform.position = location2;
			candy4.transform.position = location1;

			SwitchOrder ();
		} else if (order == 3) {
			location1 = new Vector3 (transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
			location2 =  new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
			location3 =  new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
			location4 =  new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

			candy1.transform.position = location2;
			candy2.transform.position = location4;
			candy3.transform.position = location1;
			candy4.transform.position = location3;

			SwitchOrder ();
		} else { // If order = 4
			location1 = new Vector3 (transform.position.x - .25f, transform.position.y - .25f, transform.position.z);
			location2 =  new Vector3(transform.position.x + .25f, transform.position.y - .25f, transform.position.z);
			location3 =  new Vector3(transform.position.x - .25f, transform.position.y + .25f, transform.position.z);
			location4 =  new Vector3(transform.position.x + .25f, transform.position.y + .25f, transform.position.z);

			candy1.transform.position = location1;
			candy2.transform.position = location2;
			candy3.transform.position = location3;
			candy4.transform.position = location4;

			SwitchOrder ();
		}
	} // end CheckAndRotate
} // end CubeScript
