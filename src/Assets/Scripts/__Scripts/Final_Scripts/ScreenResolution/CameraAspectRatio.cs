/*
 * Keeps the camera at a fixed aspect ratio while enabled. OnEnable sets a constant ratio, and
 * Start, which runs after the first OnEnable, overwrites it with its literal. OnDisable restores
 * the screen's own width-to-height ratio.
 */
using UnityEngine;

public class CameraAspectRatio : MonoBehaviour 
{
	// Use this for initialization
	void Start() 
	{
		if( ScreenResolution.g_bIsiPadResolution )
		{
			
		}
		
		float fAspectRatio = 1.7066667f;
		
		Camera gameCamera = this.GetComponent<Camera>();
		gameCamera.aspect = fAspectRatio;
	}

	void OnEnable()
	{
		base.camera.aspect = Const.DEFAULT_SCREEN_WIDTH / Const.DEFAULT_SCREEN_HEIGHT;
	}

	void OnDisable()
	{
		base.camera.aspect = (float)Screen.width / (float)Screen.height;
	}
}
