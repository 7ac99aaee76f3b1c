using UnityEngine;
using System.Collections;

/// <summary>
/// Static raycast probes for the player's movement. Each probe calls Syrinex.Raycast.CastARay,
/// which returns a tag string, and IsWallInDirection counts any tag missing from ignoredObjects as
/// a wall. The front check casts three rays (from head height, near the feet, and diagonally
/// upward), and the side and back checks cast two each. IsPlayerOnGround casts two short downward
/// rays a tenth of the right vector to each side and succeeds if either tag is in groundObjects.
/// Results go into shared static fields, which hold the latest call's values.
/// </summary>
public static class WallDetectionEngine {

	//------------------
	// tuning variables
	public static float distanceFront = 0.7f;
	public static float distanceBehind = 0.7f;
	public static float distanceSides = 1f;
	public static float distanceGround = 0.5f;
	
	public static Vector3 offsetTop = Vector3.up * 2;
	public static Vector3 offsetBottom = new Vector3(0, 0.1f, 0);
	
	// special ground tags where the player can jump, while violin is not playing
	public static ArrayList groundObjects = new ArrayList {
		"ground", "liftable", "nature", "stair", "wallCollider"
	};
	
	// objects the player can walk through (collider IGNORE)
	public static ArrayList ignoredObjects = new ArrayList {
		"ground", "event", "stair", string.Empty
	};  
	
	//------------------

	public static string _frontTag;
	public static float _groundOffset;
	public static string _groundTagLeft, _groundTagRight;
	private static string actualGroundTag;

	public static bool IsWallInDirection(Vector3 start, Vector3 direction, float distance) {
		
		_frontTag = Syrinex.Raycast.CastARay(start, direction, distance);
		
		// Tags are matched exactly: "wallCollider" blocks here although it counts as ground, while
		// "stair" is both walkable and ground.
		if(ignoredObjects.Contains(_frontTag) != true)
			return true;
			
		return false;
	}
	
	public static bool IsWallInFront(Transform transform) {
		
		// The || stops at the first ray that hits, so _frontTag holds the tag of that ray or of
		// the last one tried.
		if(IsWallInDirection(transform.position + offsetTop, transform.forward, distanceFront) ||
			IsWallInDirection(transform.position - offsetBottom, transform.forward, distanceFront) ||
			IsWallInDirection(transform.position + offsetTop, transform.forward + transform.up, distanceFront)) {
			
			return true;
		}
		
		return false;
	}
	
	public static bool IsWallOnLeft(Transform transform) {
		
		if(IsWallInDirection(transform.position + offsetTop, transform.forward - transform.right, distanceSides) ||
			IsWallInDirection(transform.position - offsetBottom, transform.forward - transform.right, distanceSides)) {
			
			return true;
		}
		
		return false;
	}
	
	public static bool IsWallOnRight(Transform transform) {
	
		if(IsWallInDirection(transform.position + offsetTop, transform.forward + transform.right, distanceSides) ||
			IsWallInDirection(transform.position - offsetBottom, transform.forward + transform.right, distanceSides)) {
			
			return true;
		}
		
		return false;
	}

	public static bool IsWallOnBehind(Transform transform) {

		if(IsWallInDirection(transform.position + offsetTop, -transform.forward, distanceBehind) ||
			IsWallInDirection(transform.position - offsetBottom, -transform.forward, distanceBehind)) {
			
			return true;
		}
		
		return false;
	}
	
	public static bool IsPlayerOnGround(Transform transform) {

		// Ray length is half the renderer height plus distanceGround, e.g. an extents.y of 1 gives
		// 1.5.
		_groundOffset = transform.renderer.bounds.extents.y + distanceGround;
		
		_groundTagLeft = Syrinex.Raycast.CastARay(transform.position - transform.right/10,
			-transform.up, _groundOffset);
		
		_groundTagRight = Syrinex.Raycast.CastARay(transform.position + transform.right/10,
			-transform.up, _groundOffset);

		if(groundObjects.Contains(_groundTagLeft) ||
			groundObjects.Contains(_groundTagRight)) {
			
			// Stores the tag of a ray that found ground, the left one first.
			actualGroundTag = groundObjects.Contains(_groundTagLeft) ? _groundTagLeft : _groundTagRight;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Tag from the last IsPlayerOnGround call that found ground; a failed check leaves it
	/// unchanged.
	/// </summary>
	public static string GetActualGroundTag() {
		return actualGroundTag;
	}
}
