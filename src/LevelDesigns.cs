/*
 * Lays out a level's fixed obstacles and returns its target score. Levels 6 to 20 each spawn a
 * hand-placed set of cookies and locked candies, while every other level spawns nothing and gets
 * its score from a formula. Locked candies are registered with ScoreKeeperAndMenu as required for
 * a win, but cookies are not. Both helpers fetch prefabs from components on this same GameObject,
 * so ScoreKeeperAndMenu and CandySpawnInterface must be attached alongside it.
 */
using UnityEngine;

public class LevelDesigns : MonoBehaviour {

	public LevelDesigns()
	{

	}

	/// <summary>
	/// Cookies get no further setup and are not recorded, so they never count toward
	/// requiredCandiesForWin.
	/// </summary>
	private void CreateCookie(Vector3 location)
	{
		Instantiate (GetComponent<ScoreKeeperAndMenu> ().Cookie, location, transform.rotation);	
	}

	/// <summary>
	/// Records the candy as needed for a win and adds a rock square at z 0.5. The rock is parented
	/// to the candy, so it follows the candy and is destroyed along with it.
	/// </summary>
	private void CreateLockedCandy(Vector3 location)
	{
		GameObject candy = Instantiate (GetComponent<CandySpawnInterface> ().GetCandy (), location, transform.rotation);
		GetComponent<ScoreKeeperAndMenu> ().requiredCandiesForWin.Add (candy);
		GameObject rock = Instantiate (GetComponent<ScoreKeeperAndMenu> ().rockSquare, new Vector3 (location.x, location.y, 0.5f), transform.rotation);
		rock.transform.parent = candy.transform;
		// A kinematic body is not moved by gravity or forces, so the candy holds its spot. The
		// candy prefab must carry a Rigidbody, or this line throws.
		candy.GetComponent<Rigidbody> ().isKinematic = true;
	}

	/// <summary>
	/// For levels 6 to 20 the returned score equals 250 times the level; for example, 19 gives
	/// 4750.
	/// </summary>
	public int CheckLevelDesign(int level)
	{
		int targetScore = 0;
		if (level == 20) {
			// Steps of 0.5 from 2.25 are exact in float, so the loop reaches -2.25 exactly and
			// runs 10 times, placing one cookie at each x position across the row.
			for (float h = 2.25f; h >= -2.25f; h -= 0.5f) {
				CreateCookie (new Vector3 (h, -0.6f, 0));
			}
			targetScore = 5000;
		} else if (level == 19) {
			// Two inner columns of four locked candies at x ±0.25 are flanked by cookie columns at
			// x ±0.75. They span the same four rows that level 18 uses.
			CreateLockedCandy (new Vector3 (-0.25f, -2.84f, 0));
			CreateLockedCandy (new Vector3 (-0.25f, -2.39f, 0));
			CreateLockedCandy (new Vector3 (-0.25f, -1.95f, 0));
			CreateLockedCandy (new Vector3 (-0.25f, -1.5f, 0));
			CreateCookie (new Vector3 (-0.75f, -2.84f, 0));
			CreateCookie(new Vector3(-0.75f,-2.39f,0));
			CreateCookie(new Vector3(-0.75f,-1.95f,0));
			CreateCookie(new Vector3(-0.75f,-1.5f,0));
			CreateLockedCandy (new Vector3 (0.25f, -2.84f, 0));
			CreateLockedCandy (new Vector3 (0.25f, -2.39f, 0));
			CreateLockedCandy (new Vector3 (0.25f, -1.95f, 0));
			CreateLockedCandy (new Vector3 (0.25f, -1.5f, 0));
			CreateCookie (new Vector3 (0.75f, -2.84f, 0));
			CreateCookie(new Vector3(0.75f,-2.39f,0));
			CreateCookie(new Vector3(0.75f,-1.95f,0));
			CreateCookie(new Vector3(0.75f,-1.5f,0));
			targetScore = 4750;
		} else if (level == 18) {
			// Uses the same four rows as level 19, moved to the edges: locked columns at x ±2.25
			// with cookie columns just inside at ±1.75.
			CreateLockedCandy (new Vector3 (-2.25f, -2.84f, 0));
			CreateLockedCandy (new Vector3 (-2.25f, -2.39f, 0));
			CreateLockedCandy (new Vector3 (-2.25f, -1.95f, 0));
			CreateLockedCandy (new Vector3 (-2.25f, -1.5f, 0));
			CreateCookie (new Vector3 (-1.75f, -2.84f, 0));
			CreateCookie(new Vector3(-1.75f,-2.39f,0));
			CreateCookie(new Vector3(-1.75f,-1.95f,0));
			CreateCookie(new Vector3(-1.75f,-1.5f,0));
			CreateLockedCandy (new Vector3 (2.25f, -2.84f, 0));
			CreateLockedCandy (new Vector3 (2.25f, -2.39f, 0));
			CreateLockedCandy (new Vector3 (2.25f, -1.95f, 0));
			CreateLockedCandy (new Vector3 (2.25f, -1.5f, 0));
			CreateCookie (new Vector3 (1.75f, -2.84f, 0));
			CreateCookie(new Vector3(1.75f,-2.39f,0));
			CreateCookie(new Vector3(1.75f,-1.95f,0));
			CreateCookie(new Vector3(1.75f,-1.5f,0));
			targetScore = 4500;
		} else if (level == 17) {
			// Ten locked candies fill the bottom row, and ten cookies fill the row above it.
			for (float j = 2.25f; j >= -2.25f; j -= 0.5f) {
				CreateLockedCandy (new Vector3 (j, -2.84f, 0));
			}
			for (float k = 2.25f; k >= -2.25f; k -= 0.5f) {
				CreateCookie (new Vector3 (k, -2.39f, 0));
			}
			targetScore = 4250;
		} else if (level == 16) {
			// Each bottom corner gets a 2x2 block made of one locked candy in the outer corner and
			// three cookies. Level 15 builds only the right-hand block.
			CreateLockedCandy (new Vector3 (2.25f, -2.84f, 0));
			CreateCookie (new Vector3 (1.75f, -2.84f, 0));
			CreateCookie (new Vector3 (1.75f, -2.39f, 0));
			CreateCookie (new Vector3 (2.25f, -2.39f, 0));
			CreateLockedCandy (new Vector3 (-2.25f, -2.84f, 0));
			CreateCookie (new Vector3 (-1.75f, -2.84f, 0));
			CreateCookie(new Vector3(-1.75f,-2.39f,0));
			CreateCookie(new Vector3(-2.25f, -2.39f,0));
			targetScore = 4000;
		} else if (level == 15) {
			CreateLockedCandy (new Vector3 (2.25f, -2.84f, 0));
			CreateCookie (new Vector3 (1.75f, -2.84f, 0));
			CreateCookie (new Vector3 (1.75f, -2.39f, 0));
			CreateCookie (new Vector3 (2.25f, -2.39f, 0));
			targetScore = 3750;
		} else if (level == 14) {
			CreateLockedCandy (new Vector3 (1.25f, -2.84f, 0));
			CreateLockedCandy (new Vector3 (-1.25f, -2.84f, 0));
			CreateLockedCandy (new Vector3 (-0.25f, -2.84f, 0));
			CreateLockedCandy (new Vector3 (0.25f, -2.84f, 0));
			targetScore = 3500;
		} else if (level == 13) {
			CreateLockedCandy (new Vector3 (1.25f, 1.18f, 0));
			CreateLockedCandy (new Vector3 (-0.25f, -0.6f, 0));
			CreateLockedCandy (new Vector3 (-0.25f, -2.84f, 0));
			targetScore = 3250;
		} else if (level == 12) {
			CreateLockedCandy (new Vector3 (1.25f, 1.18f, 0));
			CreateLockedCandy (new Vector3 (-1.25f, 0.29f, 0));
			CreateLockedCandy (new Vector3 (-0.25f, -1.5f, 0));
			targetScore = 3000;
		} else if (level == 11) {
			CreateLockedCandy (new Vector3 (0.25f, 1.18f, 0));
			CreateLockedCandy (new Vector3 (-0.25f, 0.29f, 0));
			targetScore = 2750;
		} else if (level == 10) {
			CreateLockedCandy (new Vector3 (0.25f, 0.29f, 0));
			CreateLockedCandy (new Vector3 (-0.25f, 0.29f, 0));
			targetScore = 2500;
		} else if (level == 9) {
			CreateLockedCandy (new Vector3 (-1.25f, 0.29f, 0));
			CreateLockedCandy (new Vector3 (1.25f, 0.29f, 0));
			targetScore = 2250;
		} else if (level == 8) {
			CreateLockedCandy (new Vector3 (-2.25f, 0.29f, 0));
			CreateLockedCandy (new Vector3 (2.25f, 0.29f, 0));
			targetScore = 2000;
		} else if (level == 7) {
			CreateLockedCandy (new Vector3 (2.25f, 0.29f, 0));
			targetScore = 1750;
		} else if (level == 6) {
			CreateLockedCandy (new Vector3 (-2.25f, 0.29f, 0));
			targetScore = 1500;
		} else {
			// Levels 1 to 5, and any level outside 1 to 20, use level squared times 50 plus 50.
			// For example, level 3 gives 500, level 5 gives 1300, level 0 gives 50 and level 21
			// gives 22100. The int arithmetic wraps for levels above 6553.
			targetScore = (level * level) * 50 + 50;	
		}
		return targetScore;
	}
}
