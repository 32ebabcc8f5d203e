using UnityEngine;

// Where a screen point lies on the game's plane (z = 0), as the main camera sees it.
public static class CurrentObject
{
	public static Vector3 GetWorldPosForScreenPoint(Vector3 screenPoint)
	{
		Camera camera = Camera.main;
		if (camera == null)
		{
			return new Vector3(screenPoint.x, screenPoint.y, 0.0f);
		}
		Vector3 world = camera.ScreenToWorldPoint(screenPoint);
		return new Vector3(world.x, world.y, 0.0f);
	}
}
