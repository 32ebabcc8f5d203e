/*
 * Keeps one lazily created manager that builds the game camera from a bundle prefab, replacing the
 * camera it made before. It then applies position, rotation, field of view, clip planes and clear
 * flags, with overloads filling in defaults of 60 degrees, 0.3 and 1000.
 */
using UnityEngine;

public class CameraManager {
	public const string GAMECAMERA_TAG = "MainCamera";
	private static CameraManager sharedInstance;
	private GameObject m_gameCamera;
	private GameObject m_uiCamera;
	private CameraManager()
	{
	}
	public static CameraManager SharedInstance()	//Method To Get the singleton Instance
	{
		if(sharedInstance == null)
			sharedInstance = new CameraManager ();
		return sharedInstance;
	}
	
	public GameObject CreateGameCamera(Vector3 pos , Vector3 rot)
	{
		return CreateGameCamera(pos,rot, 60, CameraClearFlags.Nothing);
	}
	public GameObject CreateGameCamera(Vector3 pos , Vector3 rot , float fovAngle , CameraClearFlags flags)
	{
		return CreateGameCamera(pos,rot, fovAngle, 0.3f, 1000, flags);
	}
	public GameObject CreateGameCamera(Vector3 pos , Vector3 rot , float fovAngle , float nearPlane , float farPlane, CameraClearFlags flags)
	{
		// The camera made by an earlier call is destroyed before a new one is built, so repeated
		// calls do not pile up cameras.
		if(m_gameCamera)
		{
			GameObject.Destroy(m_gameCamera);
		}
		m_gameCamera = Utility.instantiateGameObjectFormBundle (null, "Prefabs/CameraPrefabs/GameCamera");
		m_gameCamera.transform.position = pos;
		m_gameCamera.transform.eulerAngles = rot;
		Camera cam = m_gameCamera.GetComponent<Camera>();
		cam.fieldOfView = fovAngle;
		cam.nearClipPlane = nearPlane;
		cam.farClipPlane = farPlane;
		cam.clearFlags = flags;
		return m_gameCamera;
	}
	public GameObject GetGameCamera()			//Method To return the game camera
	{
		// Looks the camera up by tag instead of returning the stored field, so it finds any object
		// tagged MainCamera, not only one made here, and gives null when none exists.
		GameObject temp = GameObject.FindWithTag (GAMECAMERA_TAG);
		return temp;
	}
}
