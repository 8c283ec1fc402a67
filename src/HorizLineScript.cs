/*
 * Builds a horizontal row of eight candies centred on this object and lets it move sideways when
 * the end candy on that side is not blocked. Start reads the available candies from the object
 * tagged candyInterface, places one SelectCandies result in each slot and adds all eight to the
 * inherited candies list in left-to-right order.
 */
using UnityEngine;

public class HorizLineScript : ShapeParent {

	[System.NonSerialized]
	public GameObject candy1, candy2, candy3, candy4, candy5, candy6, candy7, candy8;
	GameObject candyInterface;

	Vector3 location1;
	Vector3 location2;
	Vector3 location3;
	Vector3 location4;
	Vector3 location5;
	Vector3 location6;
	Vector3 location7;
	Vector3 location8;

	// Use this for initialization
	void Start () {
		candyInterface = GameObject.FindGameObjectWithTag ("candyInterface");
		availableCandies = candyInterface.GetComponent<CandySpawnInterface> ().availableCandies; /* Inform parent class of number of possible candies.*/

		// Slots sit half a unit apart from -1.75 to +1.75 around the centre, so a row centred at x
		// = 0 spans x = -1.75 to 1.75 at one height.
		location1 = new Vector3 (transform.position.x - 1.75f, transform.position.y, transform.position.z);
		location2 =  new Vector3(transform.position.x - 1.25f, transform.position.y, transform.position.z);
		location3 =  new Vector3(transform.position.x - .75f, transform.position.y, transform.position.z);
		location4 =  new Vector3(transform.position.x - .25f, transform.position.y, transform.position.z);
		location5 =  new Vector3(transform.position.x + .25f, transform.position.y, transform.position.z);
		location6 =  new Vector3(transform.position.x + .75f, transform.position.y, transform.position.z);
		location7 =  new Vector3(transform.position.x + 1.25f, transform.position.y, transform.position.z);
		location8 =  new Vector3(transform.position.x + 1.75f, transform.position.y, transform.position.z);

		candy1 = Instantiate (SelectCandies (), location1, transform.rotation);
		candy2 = Instantiate (SelectCandies (), location2, transform.rotation);
		candy3 = Instantiate (SelectCandies (), location3, transform.rotation);
		candy4 = Instantiate (SelectCandies (), location4, transform.rotation);
		candy5 = Instantiate (SelectCandies (), location5, transform.rotation);
		candy6 = Instantiate (SelectCandies (), location6, transform.rotation);
		candy7 = Instantiate (SelectCandies (), location7, transform.rotation);
		candy8 = Instantiate (SelectCandies (), location8, transform.rotation);

		candies.Add (candy1);
		candies.Add (candy2);
		candies.Add (candy3);
		candies.Add (candy4);
		candies.Add (candy5);
		candies.Add (candy6);
		candies.Add (candy7);
		candies.Add (candy8);
	} // end Start

	void MoveRight () {
		// Only candy8, the rightmost, is checked, since every other candy has a row neighbour to
		// its right.
		canMoveRight = true;
		CheckRight (candy8);
		if (canMoveRight) {
			ProceedRight ();
		}
	} //end MoveRight

	void MoveLeft () {
		// Likewise only candy1, the leftmost, decides whether the row can move left.
		canMoveLeft = true;
		CheckLeft (candy1);
		if (canMoveLeft) {
			ProceedLeft ();
		}
	} //end MoveLeft
} // end HorizLineScript
