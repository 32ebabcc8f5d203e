/*
 * A collectible challenge cube. It loads a colored sprite prefab from a bundle, places it near a
 * spawn point and builds a short chain of waypoints that ends at a target. Each Update call moves
 * it along those waypoints, halving its speed at each one. It listens for timer-destroyed events
 * and removes itself at once when its own idle timer is destroyed. Calling Destroy instead makes
 * later Update calls fly the cube to a screen edge picked by its type before removal. The class is
 * not a component, so its owner must call Update every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeCube : IEventListener
{
	/// <summary>
	/// Picks the first target at a random spot on screen and retries while a ray from that spot
	/// hits a scene character or an existing attack or defense cube.
	/// </summary>
	public ChallengeCube(ECubeType _CubeType, GameObject _CubeRoot, Vector3 _spawnPos)
	{
		m_IsCollected = false;
		// Speed in world units per second for path movement; Update halves it at each reached
		// waypoint.
		m_MoveSpeed = 9000;
		m_TargetPos = new List<Vector3>();
		m_CubeType = _CubeType;
		
		switch (m_CubeType)
		{
			case (ECubeType.ATTACK_CUBE):
				m_ptrGameObject = (GameObject)Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/ChallengeGamePrefabs/Collectibles/RedCube");
				m_ptrGameObject.name = "RedCubes";
				break;

			case (ECubeType.DEFENSE_CUBE):
				m_ptrGameObject = (GameObject)Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/ChallengeGamePrefabs/Collectibles/BlueCube");
				m_ptrGameObject.name = "BlueCubes";
				break;

			case (ECubeType.NEUTRAL_CUBE):
				m_ptrGameObject = (GameObject)Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/ChallengeGamePrefabs/Collectibles/WhiteCube");
				m_ptrGameObject.name = "YellowCubes";		
				break;			
		}
		
		m_ptrOTObject = m_ptrGameObject.GetComponent<OTAnimatingSprite>();
		m_ptrOTObject.PassiveUpdate();

		m_ptrGameObject.transform.parent = _CubeRoot.transform;
		m_ptrGameObject.transform.localScale = Vector3.one;
		
		m_ptrGameObject.renderer.sortingOrder = 2;
		
		// The integer Random.Range excludes its maximum, so the jitter is -500 to 499 on each
		// axis; z is pinned to the -500 plane the cubes live on.
		_spawnPos.x += Random.Range(-500, 500);
		_spawnPos.y += Random.Range(-500, 500);
		_spawnPos.z = -500.0f;
		
		Vector3 firstTargetPos;
		RaycastHit hit;
		
		bool isRandomPos = false;
		// A neutral cube leaves this loop after its first pick even if the spot is taken; other
		// types repeat until the spot is free.
		do
		{
			// Viewport bounds of 0.1–0.9 and 0.175–0.825 keep the target away from the screen
			// edges; the ray is then cast along +z from that spot.
			firstTargetPos = Camera.main.ViewportToWorldPoint(new Vector3(Random.Range(0.1f, 0.9f), Random.Range(0.175f, 0.825f), -500.0f));
			firstTargetPos.z = -500.0f;
			
			if (Physics.Raycast(firstTargetPos, Vector3.forward, out hit, Mathf.Infinity))
			{
				if (hit.collider != null)
				{
					isRandomPos = true;
					
					//	check for collisions with player & other cube objects
					foreach (SceneCharacterBind ptrBindInfo in ChallengeControl.SharedInstance().GetCurrentChallenge ().GetSceneCharacterBindList ())
					{
						// Entries that are null or have no object are skipped rather than treated
						// as blockers.
						if (ptrBindInfo == null || ptrBindInfo.Object == null) continue;
						if (ptrBindInfo.Object.collider == hit.collider)
						{
							isRandomPos = false;
							break;
						}						
					}
					
					if (isRandomPos)
					{
						foreach (ChallengeCube ptrCube in ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetChallengeAttackCubesList())
						{
							if (ptrCube.m_ptrGameObject != null && ptrCube.m_ptrGameObject.collider == hit.collider)
							{
								isRandomPos = false;
								break;
							}
						}						
					}
					
					if (isRandomPos)
					{
						foreach (ChallengeCube ptrCube in ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetChallengeDefenseCubesList())
						{
							if (ptrCube.m_ptrGameObject != null && ptrCube.m_ptrGameObject.collider == hit.collider)
							{
								isRandomPos = false;
								break;
							}						
						}
					}
				}
				else
				{
					// A hit without a collider, or no hit at all, counts as a free spot.
					isRandomPos = true;
				}
			}
			else
			{
				isRandomPos = true;
			}
		}
		while(!isRandomPos && m_CubeType != ECubeType.NEUTRAL_CUBE);
		
		m_TargetPos.Add(firstTargetPos);
		
		// Gives 2 or 3. Each pass offsets the current head by up to ±350 and inserts it in front,
		// so the path is built backwards. With 2 passes it becomes [B2, B1, first], and the cube
		// visits B2 and B1 before ending at the chosen target.
		int currentPathSize = Random.Range(2, 4);
		for (int i = 0; i < currentPathSize; ++i)
		{
			Vector3 nextTargetPos = m_TargetPos[0];
			nextTargetPos.x += Random.Range(-350, 350);
			nextTargetPos.y += Random.Range(-350, 350);

			m_TargetPos.Insert(0, nextTargetPos);
		}		
		
		if (m_ptrOTObject != null)
		{
			// The sprite position is given in the object's local space, and the transform is then
			// set to the jittered spawn point below.
			m_ptrOTObject.position = m_ptrGameObject.transform.InverseTransformPoint(new Vector2(_spawnPos.x, _spawnPos.y));
		
			m_ptrOTObject.depth = (int)_spawnPos.z;
			m_ptrOTObject.collisionDepth = 0;
			
			Vector3 colliderCenter = m_ptrGameObject.GetComponent<BoxCollider>().center;
			// Zeroing the collider's z keeps it on the sprite plane; Update repeats this every
			// frame.
			colliderCenter.z = 0.0f;
			m_ptrGameObject.GetComponent<BoxCollider>().center = colliderCenter;
			
			m_ptrGameObject.transform.position = _spawnPos;
		}
	
		// A random lifetime of 10 to 19. Event_Handler_Callback removes the cube when this timer
		// is destroyed.
		m_CubeIdleTimer = TimerController.SharedInstance().AddTimer(Random.Range(10, 20), Const.NOTIFICATION_TYPE.NONE, null);

		RegisterEvents();		
	}
	
	/// <summary>
	/// Uses the caller's target, jittered by ±500, with no occupancy check. m_IsCollected is not
	/// set here and keeps its default of false.
	/// </summary>
	public ChallengeCube(ECubeType _CubeType, GameObject _CubeRoot, Vector3 _spawnPos, Vector3 _targetPos)
	{
		m_MoveSpeed = 9000;
		m_TargetPos = new List<Vector3>();
		m_CubeType = _CubeType;
		
		switch (m_CubeType)
		{
			case (ECubeType.ATTACK_CUBE):
				m_ptrGameObject = (GameObject)Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/ChallengeGamePrefabs/Collectibles/RedCube");
				m_ptrGameObject.name = "RedCubes";
				break;
			
			case (ECubeType.DEFENSE_CUBE):
				m_ptrGameObject = (GameObject)Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/ChallengeGamePrefabs/Collectibles/BlueCube");
				m_ptrGameObject.name = "BlueCubes";
				break;
			
			case (ECubeType.NEUTRAL_CUBE):
				m_ptrGameObject = (GameObject)Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/ChallengeGamePrefabs/Collectibles/WhiteCube");
				m_ptrGameObject.name = "YellowCubes";		
				break;			
		}
		
		m_ptrOTObject = m_ptrGameObject.GetComponent<OTAnimatingSprite>();
		m_ptrOTObject.PassiveUpdate();

		m_ptrGameObject.transform.parent = _CubeRoot.transform;
		m_ptrGameObject.transform.localScale = Vector3.one;
		
		m_ptrGameObject.renderer.sortingOrder = 2;
		
		_spawnPos.x += Random.Range(-500, 500);
		_spawnPos.y += Random.Range(-500, 500);
		_spawnPos.z = -500.0f;
		
		_targetPos.x += Random.Range(-500, 500);
		_targetPos.y += Random.Range(-500, 500);
		_targetPos.z = -500.0f;

		Vector3 firstTargetPos = _targetPos;
		firstTargetPos.z = -500.0f;
		
		m_TargetPos.Add(firstTargetPos);
		
		int currentPathSize = Random.Range(2, 4);
		for (int i = 0; i < currentPathSize; ++i)
		{
			Vector3 nextTargetPos = m_TargetPos[0];
			nextTargetPos.x += Random.Range(-350, 350);
			nextTargetPos.y += Random.Range(-350, 350);
			
			m_TargetPos.Insert(0, nextTargetPos);
		}
		
		if (m_ptrOTObject != null)
		{
			m_ptrOTObject.position = m_ptrGameObject.transform.InverseTransformPoint(new Vector2(_spawnPos.x, _spawnPos.y));
			
			m_ptrOTObject.depth = (int)_spawnPos.z;
			m_ptrOTObject.collisionDepth = 0;
			
			Vector3 colliderCenter = m_ptrGameObject.GetComponent<BoxCollider>().center;
			colliderCenter.z = 0.0f;
			m_ptrGameObject.GetComponent<BoxCollider>().center = colliderCenter;
			
			m_ptrGameObject.transform.position = _spawnPos;
		}
		
		m_CubeIdleTimer = TimerController.SharedInstance().AddTimer(Random.Range(10, 20), Const.NOTIFICATION_TYPE.NONE, null);
		
		RegisterEvents();
	}
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
	}
	
	public void Event_Handler_Callback(EventId type, System.Object data)
	{
		switch (type)
		{
			case (EventId.EVENT_TIMER_DESTROYED):
			{
				// Only this cube's own idle timer triggers removal; other destroyed timers are
				// ignored.
				if (m_CubeIdleTimer != null && (Timer)data == m_CubeIdleTimer)
				{
					DestroyImmediate();
				}
			} break;
		}
	}	
	
	public Vector3 GetFinalTargetPos()
	{
		// The last element is the first target chosen, because waypoints are inserted at the
		// front. Update removes reached waypoints, so this only works while some remain.
		return m_TargetPos[m_TargetPos.Count-1];
	}
	
	public void DestroyImmediate()
	{
        // m_ptrGameObject is not cleared; Update's null checks rely on Unity reporting a destroyed
        // object as null.
        UnityEngine.Object.Destroy(m_ptrGameObject);
		UnityEngine.Object.Destroy(m_ptrOTObject);
		m_ptrOTObject = null;
		
		UnRegisterEvents();
	}
	
	public void Destroy()
	{
		// Deferred removal: Update flies the cube off screen and then calls DestroyImmediate.
		m_Destroy = true;
	}
	
	public void PauseTimer()
	{
		// Pauses both the idle timer and the sprite animation, so the cube neither expires nor
		// animates while paused.
		m_CubeIdleTimer.PauseTimer();
		GetOTSprite().Pauze();
	}
	
	public void ResumeTimer()
	{
		m_CubeIdleTimer.ResumeTimer(true);
		GetOTSprite().Resume();
	}
	
	public void Update()
	{
		if (m_Destroy)
		{
			Vector3 endPos;
						
			// Attack cubes leave toward the top of the screen (viewport y 0.95) and others toward
			// the bottom (0.05), both at x 0.375.
			if (m_CubeType == ECubeType.ATTACK_CUBE)
			{
				endPos = Camera.main.ViewportToWorldPoint(new Vector3(0.375f, 0.95f, -500.0f));				
			}
			else
			{
				endPos = Camera.main.ViewportToWorldPoint(new Vector3(0.375f, 0.05f, -500.0f));
			}

			endPos.z = -500.0f;
			
			if (m_ptrGameObject != null)
			{
				if (Vector3.Distance(m_ptrGameObject.transform.position, endPos) > 1.0f)
				{
					// Exit movement uses a fixed 9000 rather than the halved path speed.
					m_ptrGameObject.transform.position = Vector3.MoveTowards(m_ptrGameObject.transform.position, endPos, 9000.0f * Time.deltaTime);
				}
				else
				{
					DestroyImmediate();
				}	
			}	
		}
		else
		{
			if (m_ptrGameObject != null && m_TargetPos.Count > 0)
			{
				Vector3 colliderCenter = m_ptrGameObject.GetComponent<BoxCollider>().center;
				colliderCenter.z = 0.0f;	
				m_ptrGameObject.GetComponent<BoxCollider>().center = colliderCenter;

				// Being within 1 unit counts as reaching the waypoint.
				if (Vector3.Distance(m_ptrGameObject.transform.position, m_TargetPos[0]) > 1.0f)
				{
					m_ptrGameObject.transform.position = Vector3.MoveTowards(m_ptrGameObject.transform.position, m_TargetPos[0], m_MoveSpeed * Time.deltaTime);
				}
				else
				{
					// Integer halving: 9000, then 4500, then 2250, then 1125. Removing the reached
					// waypoint makes the next one the head, and once the list is empty the cube
					// stays still.
					m_MoveSpeed /= 2;
					m_TargetPos.RemoveAt(0);
				}	
			}			
		}
	}
	
	public OTAnimatingSprite GetOTSprite()
	{
		return m_ptrOTObject;
	}
	
	public GameObject GetGameObject()
	{
		return m_ptrGameObject;
	}

	private GameObject m_ptrGameObject;
	private OTAnimatingSprite m_ptrOTObject;
	private ECubeType m_CubeType;
	private List<Vector3> m_TargetPos;
	private int m_MoveSpeed;
	private bool m_Destroy = false;
	private Timer m_CubeIdleTimer;
	/// <summary>
	/// Public flag that starts false; nothing in this class reads it.
	/// </summary>
	public bool m_IsCollected;
}
