/*
 * Owns all active lasers. It fires a new Laser at the transform sent with EVENT_ASTEROID_TOUCHED,
 * and it queues the laser sent with EVENT_DESTROY_LASER for removal. Update runs each frame: it
 * updates every laser, then destroys and drops the queued ones. A laser that raises its destroy
 * event inside its own Update therefore never changes the list mid-loop. Destroy removes the spawn
 * points and lasers and unregisters; Update must not run afterwards because the list is then null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LaserManager : IEventListener
{
	private GameObject m_ptrUpperLaserPosition;
	private GameObject m_ptrLowerLaserPosition;
	
	private AudioSource m_LaserSound;
	
	private List<Laser> m_pszLaser;
	/// <summary>
	/// Holds only the most recently queued laser; Update acts on the list below.
	/// </summary>
	private Laser m_ptrILaserToRemove;
	private List<Laser> m_pszLaserToRemove = new List<Laser>();
	
	#region Constructors

	public LaserManager()
	{
		Init();
		RegisterEvents();
	}

	#endregion
	
	#region Initialise all laser related component
	
	private void Init()
	{
		m_pszLaser = new List<Laser>();
		
		m_ptrUpperLaserPosition = Utility.instantiateGameObjectFormBundle(null,"MiniGame/Prefabs/SpaceShip/LaserSpawnAbovePoint");
		
		m_ptrLowerLaserPosition = Utility.instantiateGameObjectFormBundle(null,"MiniGame/Prefabs/SpaceShip/LaserSpawnBelowPoint");
		
		// Spawn points are offset per ship code from the session HUD details; an unmatched code
		// keeps the prefab's own positions.
		string shipCode = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["shipCode"]
		                  .ToString();
		
		if(shipCode.CompareTo(Const.SHIP_TOS_CODE) == 0)
		{
			m_ptrUpperLaserPosition.transform.localPosition = new Vector3(250.0f,110.0f,0.0f);
			m_ptrLowerLaserPosition.transform.localPosition = new Vector3(250.0f,-15.0f,0.0f);
		}
		else if(shipCode.CompareTo(Const.SHIP_TNG_CODE) == 0)
		{
			m_ptrUpperLaserPosition.transform.localPosition = new Vector3(195.0f,115.0f,0.0f);
			m_ptrLowerLaserPosition.transform.localPosition = new Vector3(225.0f,-15.0f,0.0f);
		}
		else if(shipCode.CompareTo(Const.SHIP_USS_CODE) == 0)
		{
			m_ptrUpperLaserPosition.transform.localPosition = new Vector3(100.0f,90.0f,0.0f);
			m_ptrLowerLaserPosition.transform.localPosition = new Vector3(250.0f,-15.0f,0.0f);
		}
	}
	#endregion
	
	#region LaserFunctionality
	
	public void Destroy()
	{
		// Each laser's line object is a child of one of these spawn points, so destroying them
		// also removes the beams.
		GameObject.Destroy(m_ptrLowerLaserPosition);
			
		GameObject.Destroy(m_ptrUpperLaserPosition);	
		
		foreach(Laser laser in m_pszLaser)
		{
			laser.Destroy();
		}
		m_pszLaser = null;
		UnRegisterEvents();
	}
	
	public void Update()
	{
		foreach(Laser laser in m_pszLaser)
		{
			laser.Update();
		}
		
		foreach(Laser laserToRemove in m_pszLaserToRemove)
		{
			laserToRemove.Destroy();
			// Removal happens only here, after the update loop has finished.
			m_pszLaser.Remove(laserToRemove);
		}
		m_pszLaserToRemove.Clear();
		m_ptrILaserToRemove = null;
	}
	
	private void GenerateLaser(Transform asteroid)
	{
		Vector3 laserStartPos = Vector3.zero;
		Transform laserParent = null;
		
		// Targets above y 0 fire from the upper point; y 0 or below, such as y = -3, fire from the
		// lower one.
		if (asteroid.position.y > 0.0f)
		{
			laserStartPos = m_ptrUpperLaserPosition.transform.position;
			laserParent = m_ptrUpperLaserPosition.transform;
		}
		else
		{
			laserStartPos = m_ptrLowerLaserPosition.transform.position;
			laserParent = m_ptrLowerLaserPosition.transform;
		}
		
		Laser newLaser = new Laser(laserStartPos, asteroid, laserParent);
		
		m_pszLaser.Add(newLaser);
	}
	#endregion
	
	#region EventHandler
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ASTEROID_TOUCHED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_DESTROY_LASER, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ASTEROID_TOUCHED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DESTROY_LASER, this);
	}
   
	public void Event_Handler_Callback(EventId type, object data) 
	{
		switch (type)
		{
		case EventId.EVENT_ASTEROID_TOUCHED:
			// data must be a Transform; any other type throws on the cast.
			GenerateLaser((Transform)data);
			break;
		case EventId.EVENT_DESTROY_LASER:
			m_ptrILaserToRemove = (Laser)data;
			m_pszLaserToRemove.Add(m_ptrILaserToRemove);
			break;
		}
	}
	#endregion
}
