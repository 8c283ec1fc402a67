using UnityEngine;

/// <summary>
/// Cookie obstacle on a grid ten cells wide, indexed as row * 10 + column. It watches its four
/// neighbour cells in Controller.gridPos: the first time a remembered neighbour candy is destroyed
/// it cracks, and the next time it breaks.
/// </summary>
public class CookieScript : MonoBehaviour {
	bool beenHit = false;
	int myGridPos;
	bool isOnLeftEdge = false, isOnRightEdge = false, isOnTopEdge = false, isOnBottomEdge = false;
	bool leftCandySet = false, rightCandySet = false, topCandySet = false, bottomCandySet = false;
	GameObject leftCandy, rightCandy, topCandy, bottomCandy;

	public Material brokenCookie;

	// Use this for initialization
	void Start () {
		SetGridPosition ();
		// A column of 0 is the left edge; the left and right flags stop Update from reading a
		// neighbour that would wrap onto the next row.
		if (myGridPos == 0 || myGridPos % 10 == 0) {
			isOnLeftEdge = true;
		}
		if (myGridPos % 10 == 9) {
			isOnRightEdge = true;
		}
		// Indices above 159 are the top row, 160 to 169, so a cell ten higher would fall outside
		// the grid.
		if (myGridPos > 159) {
			isOnTopEdge = true;
		}
		if (myGridPos < 10) {
			isOnBottomEdge = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Each side works in two states. While unset, it waits for a candy to appear in the
		// neighbour cell and remembers it. While set, a destroyed candy (which compares equal to
		// null in Unity) counts as a hit, while a cell that no longer holds the candy still alive
		// means it only moved away and is forgotten without a hit.
		if (!isOnRightEdge) {
			if (!rightCandySet) {
				if(Controller.gridPos[myGridPos + 1] != null) {
					rightCandySet = true;
					rightCandy = Controller.gridPos[myGridPos + 1];
				}
			} else {
				if (rightCandy == null) {
					if (!beenHit) {
						Hit ();
						// Clearing the flag lets the next candy that arrives on this side count
						// towards the breaking hit.
						rightCandySet = false;
					} else {
						DestroySelf ();
					} // end if-else
				} else if (Controller.gridPos[myGridPos + 1] != rightCandy) {
					rightCandy = null;
					rightCandySet = false;
				} // end if-elseif
			} // end if-else
		} // end if

		if (!isOnLeftEdge) {
			if (!leftCandySet) {
				if (Controller.gridPos[myGridPos - 1] != null) {
					leftCandySet = true;
					leftCandy = Controller.gridPos [myGridPos - 1];
				}
			} else {
				if (leftCandy == null) {
					if (!beenHit) {
						Hit ();
						leftCandySet = false;
					} else {
						DestroySelf ();
					} // end if-else
				} else if (Controller.gridPos[myGridPos - 1] != leftCandy) {
					leftCandy = null;
					leftCandySet = false;
				} // end if-elseif
			} // end if-else
		} // end if

		if (!isOnTopEdge) {
			if (!topCandySet) {
				if (Controller.gridPos[myGridPos + 10] != null) {
					topCandySet = true;
					topCandy = Controller.gridPos [myGridPos + 10];
				}
			} else {
				if (topCandy == null) {
					if (!beenHit) {
						Hit ();
						topCandySet = false;
					} else {
						DestroySelf ();
					} // end if-else
				} else if (Controller.gridPos[myGridPos + 10] != topCandy) {
					topCandy = null;
					topCandySet = false;
				} // end if-elseif
			} // end if-else
		} // end if

		if (!isOnBottomEdge) {
			if (!bottomCandySet) {
				if (Controller.gridPos[myGridPos - 10] != null) {
					bottomCandySet = true;
					bottomCandy = Controller.gridPos[myGridPos - 10];
				}
			} else {
				if (bottomCandy == null) {
					if (!beenHit) {
						Hit ();
						bottomCandySet = false;
					} else {
						DestroySelf ();
					} // end if-else
				} else if (Controller.gridPos[myGridPos - 10] != bottomCandy) {
					bottomCandy = null;
					bottomCandySet = false;
				} // end if-elseif
			} // end if-else
		} // end if
	}

	/// <summary>
	/// First clearance next to the cookie swaps in the cracked material and plays the break sound;
	/// beenHit makes any later clearance call DestroySelf instead.
	/// </summary>
	void Hit () {
		beenHit = true;
		GetComponent<Renderer> ().material = brokenCookie;
		GameObject.Find ("AudioPlayer").transform.Find("CookieBreak").GetComponent<AudioSource> ().Play ();
	}

	/// <summary>
	/// Report the score before Destroy, because the object is removed at the end of this frame.
	/// Every side is forgotten, so another side cleared in the same frame does not break it again.
	/// </summary>
	void DestroySelf () {
		rightCandySet = leftCandySet = topCandySet = bottomCandySet = false;
		GameObject.FindGameObjectWithTag ("candyInterface").GetComponent<ScoreKeeperAndMenu> ().cookieDestroyed ();
		GameObject.Find ("AudioPlayer").transform.Find("CookieBreak").GetComponent<AudioSource> ().Play ();
		Destroy (gameObject);
	} // end DestroySelf

	/// <summary>
	/// Maps world y to a row base of 0 to 160 in steps of 10, and adds the column from GetXPos. For
	/// example, y = 0 and x = 0.3 gives row 60 and column 5, so index 65. A y of 4.75 or more
	/// leaves the row at 0.
	/// </summary>
	void SetGridPosition () {
		int pos = 0;
		if (transform.position.y < -2.6) {
			pos = 0;
		} else if (transform.position.y < -2.15) {
			pos = 10;
		} else if (transform.position.y < -1.7) {
			pos = 20;
		} else if (transform.position.y < -1.2) {
			pos = 30;
		} else if (transform.position.y < -.75) {
			pos = 40;
		} else if (transform.position.y < -.30) {
			pos = 50;
		} else if (transform.position.y < .10) {
			pos = 60;
		} else if (transform.position.y < .50) {
			pos = 70;
		} else if (transform.position.y < 1) {
			pos = 80;
		} else if (transform.position.y < 1.5) {
			pos = 90;
		} else if (transform.position.y < 2) {
			pos = 100;
		} else if (transform.position.y < 2.45) {
			pos = 110;
		} else if (transform.position.y < 2.9) {
			pos = 120;
		} else if (transform.position.y < 3.35) {
			pos = 130;
		} else if (transform.position.y < 3.8) {
			pos = 140;
		} else if (transform.position.y < 4.3) {
			pos = 150;
		} else if (transform.position.y < 4.75) {
			pos = 160;
		}

		myGridPos = pos + GetXPos ();
	} // end SetGridPosition

	/// <summary>
	/// Maps world x to columns 0 to 9, each band 0.5 wide. An x of 2.5 or more falls through to
	/// column 0.
	/// </summary>
	int GetXPos () {
		int pos = 0;
		if (transform.position.x < -2) {
			pos = 0;
		} else if (transform.position.x < -1.5) {
			pos = 1;
		} else if (transform.position.x < -1) {
			pos = 2;
		} else if (transform.position.x < -.50) {
			pos = 3;
		} else if (transform.position.x < 0) {
			pos = 4;
		} else if (transform.position.x < .50) {
			pos = 5;
		} else if (transform.position.x < 1) {
			pos = 6;
		} else if (transform.position.x < 1.5) {
			pos = 7;
		} else if (transform.position.x < 2) {
			pos = 8;
		} else if (transform.position.x < 2.50) {
			pos = 9;
		}
		return pos;
	}
} // end CookieScript
