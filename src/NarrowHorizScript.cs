using UnityEngine;

/// <summary>
/// Four-candy straight shape; order 1 to 4 tracks its orientation, and each rotation turns it 90
/// degrees.
/// </summary>
public class NarrowHorizScript : ShapeParent {
	
	[System.NonSerialized]
	public GameObject candy1, candy2, candy3, candy4;				// references to the 4 game candies that are part of this shape
	
	private GameObject candyInterface;								// reference to the game's candy interface
	private Vector3 location1;										// location vector for candy1 relative to this object that is common in the onwards direction
	private Vector3 location2;										// location vector for candy2 relative to this object that is common in the onwards direction
	private Vector3 location3;										// location vector for candy3 relative to this object that is common in the onwards direction
	private Vector3 location4;										// location vector for candy4 relative to this object that is common in the onwards direction


	// set references for object in this shape as well as generate and assign all game candy objects to variables
	void Start () 
	{
		candyInterface = GameObject.FindGameObjectWithTag("candyInterface");
		
		availableCandies = candyInterface.GetComponent<CandySpawnInterface>().availableCandies;
		
		// Candies sit 0.5 apart, centred on this object: offsets -0.75, -0.25, +0.25 and +0.75 on
		// X.
		location1 = new Vector3(transform.position.x - 0.75f, transform.position.y, transform.position.z);
		location2 = new Vector3(transform.position.x - 0.25f, transform.position.y, transform.position.z);
		location3 = new Vector3(transform.position.x + 0.25f, transform.position.y, transform.position.z);
		location4 = new Vector3(transform.position.x + 0.75f, transform.position.y, transform.position.z);
		
		// Each candy calls SelectCandies separately, so the four may get different candy prefabs.
		candy1 = Instantiate( SelectCandies(), location1, transform.rotation);
		candy2 = Instantiate( SelectCandies(), location2, transform.rotation);
		candy3 = Instantiate( SelectCandies(), location3, transform.rotation);
		candy4 = Instantiate( SelectCandies(), location4, transform.rotation);
		
		// candy1 to candy4 are appended in that order, so list index 0 is candy1.
		candies.Add(candy1);
		candies.Add(candy2);
		candies.Add(candy3);
		candies.Add(candy4);
		
	}
	/* MoveRight and MoveLeft defines the behavior for when the user attempts to move the shape to either side
	 * "Check" functions pertain to jutting against a side boundary of the screen
	 * "ProceedRight" or "ProceedLeft" perform the side-to-side movement based on the shape's orientation
	 */
	private void MoveRight()
	{
		canMoveRight = true;
		
		// Lying flat, only the end candy nearest the wall needs checking; order 3 is reversed, so
		// candy1 is on the right.
		if (order == 1)
		{
			CheckRight(candy4);
		}
		
		else if (order == 3)
		{
			CheckRight(candy1);
		}
		
		else if (order == 2 || order == 4)
		{
			CheckRight(candy1);
			CheckRight(candy2);
			CheckRight(candy3);
			CheckRight(candy4);
		}
		
		if(canMoveRight)
		{
			ProceedRight();
		}
		
	}
	
	private void MoveLeft()
	{
		canMoveLeft = true;
		
		// Same layout as MoveRight: candy1 leads on the left in order 1 and candy4 in order 3.
		if (order == 1)
		{
			CheckLeft(candy1);
		}
		
		else if (order == 3)
		{
			CheckLeft(candy4);
		}
		
		else if (order == 2 || order == 4)
		{
			CheckLeft(candy1);
			CheckLeft(candy2);
			CheckLeft(candy3);
			CheckLeft(candy4);
		}
		
		if(canMoveLeft)
		{
			ProceedLeft();
		}
		
	}
	/* Rotate function simply switches movement to 'CheckAndRotate'
	 * CheckAndRotate moves the candies into the next orientation when the target positions are free
	 */
	private void Rotate()
	{
		CheckAndRotate();
		
	}
	
	private void CheckAndRotate()
	{
		if (order == 1)
		{
			// Three target cells are probed with a 0.1 radius; the fourth candy's target is the
			// pivot itself, where candy3 is placed, so it is not checked. A hit from this shape's
			// own candies also blocks the turn.
			Collider[] possiblePos1 = Physics.OverlapSphere(new Vector3(transform.position.x + 0.25f, transform.position.y + 1f, transform.position.z), 0.1f);
			Collider[] possiblePos2 = Physics.OverlapSphere(new Vector3(transform.position.x + 0.25f, transform.position.y + 0.5f, transform.position.z), 0.1f);
			Collider[] possiblePos3 = Physics.OverlapSphere(new Vector3(transform.position.x + 0.25f, transform.position.y - 0.5f, transform.position.z), 0.1f);
			
			// Rotation only happens if all three targets are empty; otherwise nothing moves and
			// the order is kept.
			if(possiblePos1.Length == 0 && possiblePos2.Length == 0 && possiblePos3.Length == 0)
			{
				candy1.transform.position = new Vector3(transform.position.x + 0.25f, transform.position.y + 1f, transform.position.z);
				candy2.transform.position = new Vector3(transform.position.x + 0.25f, transform.position.y + 0.5f, transform.position.z);
				candy3.transform.position = new Vector3(transform.position.x + 0.25f, transform.position.y, transform.position.z);
				candy4.transform.position = new Vector3(transform.position.x + 0.25f, transform.position.y - 0.5f, transform.position.z);
				transform.Rotate(0,0,90);
				// The pivot moves onto candy3 after turning so the next orientation turns about it:
				// from x at origin it goes to (0.25, 0).
				transform.position = new Vector3(transform.position.x + 0.25f, transform.position.y, transform.position.z);
				
				SwitchOrder();
			}
		}
		
		else if (order == 2)
		{
			Collider[] possiblePos1 = Physics.OverlapSphere(new Vector3(transform.position.x + 1f, transform.position.y, transform.position.z), 0.1f);
			Collider[] possiblePos2 = Physics.OverlapSphere(new Vector3(transform.position.x + 0.5f, transform.position.y, transform.position.z), 0.1f);
			Collider[] possiblePos3 = Physics.OverlapSphere(new Vector3(transform.position.x - 0.5f, transform.position.y, transform.position.z), 0.1f);
			
			if(possiblePos1.Length == 0 && possiblePos2.Length == 0 && possiblePos3.Length == 0)
			{
				candy1.transform.position = new Vector3(transform.position.x + 1f, transform.position.y, transform.position.z);
				candy2.transform.position = new Vector3(transform.position.x + 0.5f, transform.position.y, transform.position.z);
				candy3.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				candy4.transform.position = new Vector3(transform.position.x - 0.5f, transform.position.y, transform.position.z);
				transform.Rotate(0,0,90);
				// From order 2 the pivot moves only +0.25 on X; orders 3 and 4 mirror orders 1 and
				// 2 with the signs flipped, so four turns return the pivot to its start.
				transform.position = new Vector3(transform.position.x + 0.25f, transform.position.y, transform.position.z);
				
				SwitchOrder();
			}
		}
		
		else if (order == 3)
		{
			Collider[] possiblePos1 = Physics.OverlapSphere(new Vector3(transform.position.x - 0.25f, transform.position.y - 1f, transform.position.z), 0.1f);
			Collider[] possiblePos2 = Physics.OverlapSphere(new Vector3(transform.position.x - 0.25f, transform.position.y - 0.5f, transform.position.z), 0.1f);
			Collider[] possiblePos3 = Physics.OverlapSphere(new Vector3(transform.position.x - 0.25f, transform.position.y + 0.5f, transform.position.z), 0.1f);
			
			if(possiblePos1.Length == 0 && possiblePos2.Length == 0 && possiblePos3.Length == 0)
			{
				candy1.transform.position = new Vector3(transform.position.x - 0.25f, transform.position.y - 1f, transform.position.z);
				candy2.transform.position = new Vector3(transform.position.x - 0.25f, transform.position.y - 0.5f, transform.position.z);
				candy3.transform.position = new Vector3(transform.position.x - 0.25f, transform.position.y, transform.position.z);
				candy4.transform.position = new Vector3(transform.position.x - 0.25f, transform.position.y + 0.5f, transform.position.z);
				transform.Rotate(0,0,90);
				// Mirror of the order 1 turn: candies stand vertically at X - 0.25 with candy1
				// lowest, and the pivot shifts by -0.25 on X onto candy3.
				transform.position = new Vector3(transform.position.x - 0.25f, transform.position.y, transform.position.z);
				
				SwitchOrder();
			}
		}
		
		else
		{
			Collider[] possiblePos1 = Physics.OverlapSphere(new Vector3(transform.position.x - 1f, transform.position.y, transform.position.z), 0.1f);
			Collider[] possiblePos2 = Physics.OverlapSphere(new Vector3(transform.position.x - 0.5f, transform.position.y, transform.position.z), 0.1f);
			Collider[] possiblePos3 = Physics.OverlapSphere(new Vector3(transform.position.x + 0.5f, transform.position.y, transform.position.z), 0.1f);
			
			if(possiblePos1.Length == 0 && possiblePos2.Length == 0 && possiblePos3.Length == 0)
			{
				candy1.transform.position = new Vector3(transform.position.x - 1f, transform.position.y, transform.position.z);
				candy2.transform.position = new Vector3(transform.position.x - 0.5f, transform.position.y, transform.position.z);
				candy3.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				candy4.transform.position = new Vector3(transform.position.x + 0.5f, transform.position.y, transform.position.z);
				transform.Rotate(0,0,90);
				transform.position = new Vector3(transform.position.x - 0.25f, transform.position.y, transform.position.z);
				
				SwitchOrder();
			}
		}
	}
	
	
}
