using UnityEngine;

namespace Syrinex {
	public static class Raycast
	{
		/// <summary>The tag of the nearest collider hit within distance, or "".</summary>
		public static string CastARay(Vector3 start, Vector3 dir, float distance)
		{
			RaycastHit hit;
			if (Physics.Raycast(start, dir, out hit, distance)) return hit.collider.gameObject.tag;
			return "";
		}

		/// <summary>
		/// True where a ray from the main camera through screenPos hits the object of that name: with
		/// nearestOnly the nearest collider alone counts, otherwise every collider along the ray.
		/// </summary>
		public static bool IsScreenPosOverObj(string name, Vector2 screenPos, bool nearestOnly = true)
		{
			Camera camera = Camera.main;
			if (camera == null) return false;
			Ray ray = camera.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0));
			if (nearestOnly) {
				RaycastHit hit;
				return Physics.Raycast(ray, out hit) && hit.collider.name == name;
			}
			foreach (RaycastHit hit in Physics.RaycastAll(ray)) {
				if (hit.collider.name == name) return true;
			}
			return false;
		}
	}
}
