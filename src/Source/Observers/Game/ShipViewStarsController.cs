/*
 * Builds a starfield under one parent object and scrolls it each frame. The constructor creates
 * the parent at the initial camera position, spawns the stars across the visible screen and then
 * records both camera and parent positions. Update keeps the parent offset with the camera and
 * drifts every star left in local space. A star that crosses the left edge is respawned just past
 * the right edge. The parent is also scaled with the camera's orthographic size.
 */
using UnityEngine;

public class ShipViewStarsController : IEventListener
{
#region Constants
	private const float DEPTH = 50.0f;
	private const float MAX_ORTHO_SIZE = 2808.0f;
	
#endregion

#region Members
	/// <summary>
	/// Parent of every spawned star; TranslateStars moves and scales it and walks its children.
	/// </summary>
	private GameObject	m_ptrStars = null;
	
	private float xMax = 0.0f;
	private float xMin = 0.0f;
	private float yMax = 0.0f;
	private float yMin = 0.0f;
	
	/// <summary>
	/// Screen edges in the parent's local space; they bound respawn positions and the left-edge
	/// recycle test.
	/// </summary>
	private float xMaxLocalPos = 0.0f;
	private float xMinLocalPos = 0.0f;
	private float yMaxLocalPos = 0.0f;
	private float yMinLocalPos = 0.0f;
	
	private float verticalGap = 0.0f;
	private float horizontalGap = 0.0f;
	
	private Vector3 m_v3CamInitialPos = Vector3.zero;
	private Vector3 m_v3StarsInitialPos = Vector3.zero;
	
#endregion

#region Constructors

	public ShipViewStarsController()
	{
		if (m_ptrStars != null)
		{
			return;
		}
		
		m_ptrStars = new GameObject("ShipViewStars");
		m_ptrStars.transform.position = Const.v3InitCameraPos;
		InitializeStars();
		GenerateStars();
		
		// Taken after GenerateStars so TranslateStars measures camera movement from this point.
		m_v3CamInitialPos = Camera.main.transform.position;
		m_v3StarsInitialPos = m_ptrStars.transform.position;
	}
#endregion


#region Public

	void InitializeStars()
	{
	}

	void GenerateStars()
	{
		// World-space screen bounds; the temporary spheres below turn them into parent-local
		// values.
		yMax = CurrentObject.GetWorldPosForScreenPoint(new Vector3(0, Camera.main.pixelHeight, 0)).y;
		yMin = CurrentObject.GetWorldPosForScreenPoint(new Vector3(0, 0, 0)).y;
		xMax = CurrentObject.GetWorldPosForScreenPoint(new Vector3(Camera.main.pixelWidth, 0, 0)).x;
		xMin = CurrentObject.GetWorldPosForScreenPoint(new Vector3(0, 0, 0)).x;
		
		GameObject objMaxePoint = GameObject.CreatePrimitive(PrimitiveType.Sphere);	
		objMaxePoint.transform.position = new Vector3(xMax, yMax, 0.0f);
		objMaxePoint.transform.parent = m_ptrStars.transform;
		xMaxLocalPos = objMaxePoint.transform.localPosition.x;
		yMaxLocalPos = objMaxePoint.transform.localPosition.y;
		
		GameObject objMinPoint = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		objMinPoint.transform.position = new Vector3(xMin, yMin, 0.0f);
		objMinPoint.transform.parent = m_ptrStars.transform;
		xMinLocalPos = objMinPoint.transform.localPosition.x;
		yMinLocalPos = objMinPoint.transform.localPosition.y;
		
		GameObject.Destroy(objMaxePoint);
		GameObject.Destroy(objMinPoint);
		
		float normX = 0.5f;
		float normY = 0.5f;
		for (int iter=1; iter<=78; iter++)
		{
			int randNum = UnityEngine.Random.Range(0,1000);
			
			// A roll of 0 keeps the previous fraction, which starts at 0.5 (screen centre).
			if (randNum != 0)
			{
				normX = (randNum/1000.0f);
			}
			float  screenX = Camera.main.pixelWidth * normX;
			
			randNum = UnityEngine.Random.Range(0,1000);
			
			
			if (randNum != 0)
			{
				normY = (randNum/1000.0f);
			}
			float screenY = Camera.main.pixelHeight * normY;
			
			Vector3 genPos = CurrentObject.GetWorldPosForScreenPoint(new Vector3 (screenX, screenY, 0.0f));
			genPos.z = DEPTH + 1;
			
			int starCnt = iter;
			string starStr = string.Empty;
			// Prefab choice by iteration: 1-7 use Star_0_1..7, 8-69 use Star_0_(iter%8) (69 gives
			// Star_0_5), 70-78 use Star_1_(iter%9) (70 gives Star_1_7, 72 gives Star_1_0).
			if (iter >= 70)
			{
				starCnt = iter % 9;
				starStr = "MiniGame/Prefabs/Stars/Star_1_"+starCnt;
			}
			else if (iter >= 8)
			{
				starCnt = iter % 8;
				starStr = "MiniGame/Prefabs/Stars/Star_0_"+starCnt;
			}
			else
			{
				starStr = "MiniGame/Prefabs/Stars/Star_0_"+starCnt;
			}
			GameObject star = GameObject.Instantiate(Resources.Load(starStr)) as GameObject;
			if (iter >= 70)
			{
				// The last nine stars start hidden; TranslateStars shows them only on some
				// respawns.
				star.tag = "specialStar";
				star.SetActive (false);
			}
			star.transform.position = genPos;
			star.transform.parent = m_ptrStars.transform;
			// lossyScale already includes the parent's scale, and 5 is added on x and y.
			star.transform.localScale = star.transform.lossyScale + new Vector3(5.0f, 5.0f, 0.0f);
			if(MainDriver.g_bIsIntroChallengeCaptainsLog){
				star.layer = LayerMask.NameToLayer("Default");
			} else {
				m_ptrStars.layer = LayerMask.NameToLayer("TileLayer");
				star.layer = LayerMask.NameToLayer("TileLayer");
			}
		}
		
		// The intro flag is cleared after one generation, so later starfields use TileLayer.
		if(MainDriver.g_bIsIntroChallengeCaptainsLog){
			MainDriver.g_bIsIntroChallengeCaptainsLog = false;
		}
	}
	
	public Vector3 GetRandomPos(Vector3 starCurPos)
	{
		float y = UnityEngine.Random.Range(yMinLocalPos, yMaxLocalPos);
		// x falls up to 500 units beyond the right edge, so recycled stars enter from off screen.
		float x = UnityEngine.Random.Range(xMaxLocalPos, xMaxLocalPos + 500.0f);
		
		return new Vector3(x, y, starCurPos.z);
	}
	
	public void Update()
	{
		TranslateStars();
	}
	
	void TranslateStars()
	{	
		Vector3 currentCamPos = ViewDrag.GetCameraPositionForDrag(Camera.main.transform.position);
		// Parent position = initial + (current camera - initial camera), so the field follows the
		// drag position.
		Vector3 delta = new Vector3(m_v3CamInitialPos.x - currentCamPos.x, m_v3CamInitialPos.y - currentCamPos.y, 0.0f);
			
		m_ptrStars.transform.position = m_v3StarsInitialPos - new Vector3(delta.x, delta.y, 0.0f);
		
		for (int i=0; i<m_ptrStars.transform.childCount; i++)
		{
			Vector3 starCurPos = m_ptrStars.transform.GetChild(i).localPosition;
			if (starCurPos.x <= xMinLocalPos)
			{
				// Each time a special star is recycled, it has a 1-in-10 chance to show and is
				// otherwise hidden.
				if(m_ptrStars.transform.GetChild(i).tag == "specialStar") {
					int randVal = UnityEngine.Random.Range(0, 10);
					
					if (randVal == 0)
					{
						m_ptrStars.transform.GetChild(i).gameObject.SetActive(true);						
					} else {
						m_ptrStars.transform.GetChild(i).gameObject.SetActive(false);						
					}	
				}
				starCurPos = GetRandomPos(starCurPos);
			}
			
			// Leftward drift of 650 local units per second, independent of frame rate.
			starCurPos.x -= 650.0f * Time.deltaTime;
			m_ptrStars.transform.GetChild(i).localPosition = starCurPos;
		}

        // Scale tracks zoom, e.g. orthographic size 1404 gives 0.5 on x and y; z is kept.
        float xScaleValue = Camera.main.orthographicSize / MAX_ORTHO_SIZE;
        float yScaleValue = Camera.main.orthographicSize / MAX_ORTHO_SIZE;

        m_ptrStars.transform.localScale = new Vector3(xScaleValue, yScaleValue, m_ptrStars.transform.localScale.z);
	}
	
	public void Destroy()
	{		
		GameObject.Destroy(m_ptrStars);
	}
#endregion
	
#region Events
#region RegisterEvents
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_APPLICATION_START, this);
	}
#endregion

#region UnRegisterEvents
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_APPLICATION_START, this);
	}
#endregion

#region Event_Handler_Callback
	public void Event_Handler_Callback(EventId type, System.Object data)
	{
		switch(type)
		{
			case EventId.EVENT_APPLICATION_START:
			break;
		}
	}
#endregion
#endregion
}
