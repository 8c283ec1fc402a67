/*
 * Drives one candy on a 10-wide, 17-high grid that is shared through Controller's static state.
 * Physics lets the candy fall. Once it has slowed, Update schedules SetGridPosition, which snaps
 * it to a row height, works out its cell index from the row and GetXPos, and registers it in
 * Controller.gridPos; a later fast fall clears that slot again. A short tap on a registered candy
 * either hands it to the active ability's list builder or flood-fills same-named neighbours
 * through RegisterTouchingSameShapes and passes them to Controller.ClearList. Collisions with
 * objects below freeze the candy, and the raycast in Update releases it when a gap opens beneath.
 */
using UnityEngine;

public class CandiesScript : MonoBehaviour {

	/// <summary>
	/// Cell index in Controller.gridPos, equal to the row start plus the column; for example, row
	/// start 20 and column 5 give 25.
	/// </summary>
	[System.NonSerialized] public int myGridPos;
	/// <summary>
	/// Set when the candy joins a pending clear, so the flood fill visits it only once; ClearList
	/// resets it when fewer than three candies match.
	/// </summary>
	[System.NonSerialized] public bool hasBeenMarkedForDestroy = false;
	
	/// <summary>
	/// True while this candy occupies its slot in Controller.gridPos; taps are handled only in that
	/// state.
	/// </summary>
	private bool gridSet = false;
	/// <summary>
	/// Set when a fall empties the slot, and cleared once a new snap has been scheduled.
	/// </summary>
	private bool resetingGridPos = false;
	/// <summary>
	/// Row start index, a multiple of ten from 0 to 160, compared against other candies for row
	/// clears.
	/// </summary>
	[System.NonSerialized] public int positionNumber;
	/// <summary>
	/// Column from 0 to 9; it keeps its earlier value when the candy lies right of every GetXPos
	/// threshold.
	/// </summary>
	[System.NonSerialized] public int XPos;

	/// <summary>
	/// Screen positions at button press and at release, compared to tell a tap from a drag.
	/// </summary>
	private Vector2 fp = new Vector2();
	private Vector2 lp = new Vector2();
	RaycastHit hit;

	// Use this for initialization
	void Start () 
	{
		GetComponent<Rigidbody>().drag = Controller.drag;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Only candies without child objects are released to fall; ClearList treats candies with
		// children as locked.
		if(transform.childCount == 0)
		{
			// A kinematic candy with more than 0.23 units of space below it is handed back to
			// physics and nudged downward, so it drops into the gap.
			if(GetComponent<Rigidbody>().isKinematic && Physics.Raycast(transform.position, Vector3.down, out hit) && hit.distance > 0.23f)
			{
				
				GetComponent<Rigidbody>().isKinematic = false;
				GetComponent<Rigidbody>().AddForce(Vector3.down);
			}
		}

		if(!Controller.levelComplete && !Controller.gameOver)
		{
			if(gridSet && !resetingGridPos)
			{
				// A downward speed above 0.2 means the candy has left its cell, so its slot is
				// emptied for the candies that will land there.
				if(transform.GetComponent<Rigidbody>().velocity.y < -0.2f)
				{
					//Destroys spots in grid
					gridSet = false;
					resetingGridPos = true;
					Controller.gridPos[myGridPos] = null;
				}

				// Input is ignored while a clear is in progress or the game is paused.
				if(Controller.deleting == false && Controller.paused == false)
				{
					if(Input.GetMouseButtonDown(0))
					{
						//Gets the first position of the mouse
						fp = Input.mousePosition;
					}

					if(Input.GetMouseButtonUp(0))
					{
						//Gets the second position of the mouse
						lp = Input.mousePosition;

						//Checks that the mouse didn't move far when being pressed
						if(Mathf.Abs(fp.x - lp.x) < 20 && Mathf.Abs(fp.y - lp.y) < 20)
						{
							//Checks that your pressing on the candy
							RaycastHit hit = new RaycastHit();
							// Every candy sees the same mouse event; the ray test lets only the
							// candy under the pointer react.
							Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
							if(Physics.Raycast(ray, out hit) && hit.transform.Equals(transform))
							{
								//Handle chaining situation
								if(Controller.allForOneActive)
								{
									Controller.abilityUsed = true;
									Controller.CreateAllForOneList(gameObject);
									hasBeenMarkedForDestroy = true;
								}
								else if(Controller.plusClearActive)
								{
									Controller.abilityUsed = true;
									Controller.CreatePlusClearList(gameObject);
									hasBeenMarkedForDestroy = true;
								}
								else if(Controller.bombClearActive)
								{
									Controller.abilityUsed = true;
									Controller.CreateBombClearList(gameObject);
									hasBeenMarkedForDestroy = true;
								}
								else
								{
									// Normal tap: collect the connected same-named group, block
									// further input, then let ClearList decide whether the group
									// is large enough.
									RegisterTouchingSameShapes();
									Controller.deleting = true;

									Controller.ClearList();
								}
							}
						}
					}
				}
			}
			else
			{
				//Delays position set so candies can collide with eachother before needing to register again.
				if(transform.GetComponent<Rigidbody>().velocity.y >= -0.2f)
				{
					// SetGridPosition checks the velocity again when it runs, so a candy that
					// starts falling during the 0.05 s delay is not registered; the call can be
					// scheduled on several frames before gridSet turns true.
					Invoke ("SetGridPosition", 0.05f);
					resetingGridPos = false;
				}
			}
		}
	}

	/// <summary>
	/// Flood fill over the four neighbours: each candy adds itself to destroyList and sends this
	/// message to same-named neighbours, and hasBeenMarkedForDestroy stops revisits. For cell 23,
	/// the cells checked are 22, 24, 33 and 13.
	/// </summary>
	void RegisterTouchingSameShapes()
	{
		if(!hasBeenMarkedForDestroy)
		{
			hasBeenMarkedForDestroy = true;
			Controller.destroyList.Add(gameObject);

			//Checks left
			if(myGridPos != 0 && myGridPos%10 != 0 && Controller.gridPos[myGridPos-1] != null && Controller.gridPos[myGridPos].name == Controller.gridPos[myGridPos-1].name)
			{
				// The column test keeps the left step from wrapping to column 9 of the row below;
				// the right, up and down checks guard column 9, row start 160 and row start 0 in
				// the same way.
				Controller.gridPos[myGridPos-1].SendMessage("RegisterTouchingSameShapes", SendMessageOptions.RequireReceiver);
			}
			//Checks right
			if(myGridPos%10 != 9 && Controller.gridPos[myGridPos+1] != null && Controller.gridPos[myGridPos].name == Controller.gridPos[myGridPos+1].name)
			{
				Controller.gridPos[myGridPos+1].SendMessage("RegisterTouchingSameShapes", SendMessageOptions.RequireReceiver);
			}
			//Checks up
			if(myGridPos < 160 && Controller.gridPos[myGridPos+10] != null && Controller.gridPos[myGridPos].name == Controller.gridPos[myGridPos+10].name)
			{
				Controller.gridPos[myGridPos+10].SendMessage("RegisterTouchingSameShapes", SendMessageOptions.RequireReceiver);
			}
			//Checks down
			if(myGridPos > 9 && Controller.gridPos[myGridPos-10] != null && Controller.gridPos[myGridPos].name == Controller.gridPos[myGridPos-10].name)
			{
				Controller.gridPos[myGridPos-10].SendMessage("RegisterTouchingSameShapes", SendMessageOptions.RequireReceiver);
			}
		}
	}

	/// <summary>
	/// Snaps the candy's y to the centre of the row band it is in and records that row; a y at or
	/// above 4.75 leaves both the position and positionNumber as they were. For y = -1.8, the third
	/// band matches, giving y = -1.939 and positionNumber 20.
	/// </summary>
	void SetGridPosition()
	{
		if(transform.GetComponent<Rigidbody>().velocity.y >= -0.2f)
		{
			if(transform.position.y < -2.6)
			{
				transform.position = new Vector3(transform.position.x, -2.833f, transform.position.z);
				positionNumber = 0;
			}
			else if(transform.position.y < -2.15)
			{
				transform.position = new Vector3(transform.position.x, -2.386f, transform.position.z);
				positionNumber = 10;
			}
			else if(transform.position.y < -1.7)
			{
				transform.position = new Vector3(transform.position.x, -1.939f, transform.position.z);
				positionNumber = 20;
			}
			else if(transform.position.y < -1.2)
			{
				transform.position = new Vector3(transform.position.x, -1.491f, transform.position.z);
				positionNumber = 30;
			}
			else if(transform.position.y < -0.75)
			{
				transform.position = new Vector3(transform.position.x, -1.04f, transform.position.z);
				positionNumber = 40;
			}
			else if(transform.position.y < -0.3)
			{
				transform.position = new Vector3(transform.position.x, -0.593f, transform.position.z);
				positionNumber = 50;
			}
			else if(transform.position.y < 0.1)
			{
				transform.position = new Vector3(transform.position.x, -0.143f, transform.position.z);
				positionNumber = 60;
			}
			else if(transform.position.y < 0.5)
			{
				transform.position = new Vector3(transform.position.x, 0.304f, transform.position.z);
				positionNumber = 70;
			}
			else if(transform.position.y < 1)
			{
				transform.position = new Vector3(transform.position.x, 0.75f, transform.position.z);
				positionNumber = 80;
			}
			else if(transform.position.y < 1.5)
			{
				transform.position = new Vector3(transform.position.x, 1.198f, transform.position.z);
				positionNumber = 90;
			}
			else if(transform.position.y < 1.9)
			{
				transform.position = new Vector3(transform.position.x, 1.648f, transform.position.z);
				positionNumber = 100;
			}
			else if(transform.position.y < 2.4)
			{
				transform.position = new Vector3(transform.position.x, 2.096f, transform.position.z);
				positionNumber = 110;
			}
			else if(transform.position.y < 2.8)
			{
				transform.position = new Vector3(transform.position.x, 2.543f, transform.position.z);
				positionNumber = 120;
			}
			else if(transform.position.y < 3.3)
			{
				transform.position = new Vector3(transform.position.x, 2.991f, transform.position.z);
				positionNumber = 130;
			}
			else if(transform.position.y < 3.7)
			{
				transform.position = new Vector3(transform.position.x, 3.438f, transform.position.z);
				positionNumber = 140;
			}
			else if(transform.position.y < 4.2)
			{
				transform.position = new Vector3(transform.position.x, 3.886f, transform.position.z);
				positionNumber = 150;
			}
			else if(transform.position.y < 4.75)
			{
				transform.position = new Vector3(transform.position.x, 4.333f, transform.position.z);
				positionNumber = 160;
			}

			// With x = 0.3, GetXPos returns 5, so the example above lands in cell 25.
			myGridPos = positionNumber + GetXPos();
			
			//Sets gridArray
			Controller.gridPos[myGridPos] = gameObject;
			gridSet = true;
		}
	}

	/// <summary>
	/// Maps x to a column using half-unit bands from below -2 up to 2.5, and stores the result in
	/// XPos.
	/// </summary>
	int GetXPos()
	{
		if(transform.position.x < -2)
		{
			XPos = 0;
		}
		else if(transform.position.x < -1.5)
		{
			XPos = 1;
		}
		else if(transform.position.x < -1)
		{
			XPos = 2;
		}
		else if(transform.position.x < -0.5)
		{
			XPos = 3;
		}
		else if(transform.position.x < 0)
		{
			XPos = 4;
		}
		else if(transform.position.x < 0.5)
		{
			XPos = 5;
		}
		else if(transform.position.x < 1)
		{
			XPos = 6;
		}
		else if(transform.position.x < 1.5)
		{
			XPos = 7;
		}
		else if(transform.position.x < 2)
		{
			XPos = 8;
		}
		else if(transform.position.x < 2.5)
		{
			XPos = 9;
		}

		return XPos;
	}

	void OnCollisionEnter(Collision other)
	{
		if(other.transform.position.y < transform.position.y) //This is needed so that the candy directly below doesn't lock the candy above it
		{
			// Making the candy kinematic holds it on what it landed on until Update finds a gap
			// below; the drag of 5 slows it once it is released.
			GetComponent<Rigidbody>().isKinematic = true;
			GetComponent<Rigidbody>().drag = 5;
		}
	}
}
