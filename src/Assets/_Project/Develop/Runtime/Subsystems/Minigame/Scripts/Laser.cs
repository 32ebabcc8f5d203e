/*
 * Draws one beam from a ship spawn point toward a moving asteroid or comet and resolves the hit.
 * The constructor plays the fire sound, builds a LineRenderer under the given parent and shows a
 * short-lived flash at the start point; after that the owner calls Update each frame. Update steps
 * the beam tip toward the target's current position. Once the tip is within half a unit, the laser
 * either asks for the target's destruction or shows a smaller hit flash, then raises
 * EVENT_DESTROY_LASER so the owner can call Destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Laser
{
	#region Private Member Variables
	
	/// <summary>
	/// Distance in world units at which the beam tip counts as touching the target.
	/// </summary>
	private const float MIN_DISTANCE = 0.5f;
	private const float DEPTH = -10.0f;
	
	private readonly Vector2 originPos;
	/// <summary>
	/// Target position at construction time; a partial-hit flash appears here, not where the target
	/// has since moved.
	/// </summary>
	private readonly Vector2 targetPos;
	/// <summary>
	/// Current beam tip, starting at originPos and stepped toward the target by
	/// LaserTargetPosition.
	/// </summary>
	private Vector2 movingPos;

	private GameObject m_ptrILineObject;	
	private LineRenderer m_ptrLine; 
	private bool m_bIsTargetReached;
	private List<string> m_pszShootingEffect;
	private Transform m_trAsteroid;
	#endregion
	
	public Laser(Vector3 startPos, Transform asteroid, Transform laserParent)
	{
		SoundManager.SharedInstance.playSound(
				SoundManager.ALLSOUNDS.ID_TNGPhaserFire,
				1.0f,
				false,
				1,
				-1);
		m_trAsteroid = asteroid;
		originPos = new Vector2(startPos.x, startPos.y);
		targetPos = new Vector2(asteroid.position.x, asteroid.position.y);
		// Must run after originPos is set, since it writes the beam's first point and seeds
		// movingPos from it.
		SetLineRendererValues(laserParent);
		
		m_pszShootingEffect = new List<string>();
		m_pszShootingEffect.Add("MiniGame/Prefabs/Blast/SmallShootingEffect");
		m_pszShootingEffect.Add("MiniGame/Prefabs/Blast/ShootingEffect");
		
		// Runs after the effect list is filled, because GenerateShootingEffect reads entry 0.
		GenerateShootingEffect(startPos);
	}
	
	#region LaserPositioningFunction
	
	private void SetLineRendererValues(Transform parent)
	{
		// intialise line renderer for laser
		m_ptrILineObject = new GameObject("Laser");
		m_ptrILineObject.transform.position = new Vector3(0.0f, 0.0f, DEPTH);
		m_ptrILineObject.transform.parent = parent;
		m_ptrLine = m_ptrILineObject.AddComponent<LineRenderer>(); 
	
		Material laserBeamMat = Resources.Load("MiniGame/Images/Materials/LaserBeam", typeof(Material)) as Material;
		m_ptrLine.material = laserBeamMat;
		
		Color32 laserColor = new Color32(255, 218, 218, 255);
		m_ptrLine.SetColors(laserColor, laserColor);
		m_ptrLine.SetWidth(20.0f, 20.0f);
		// The Vector2 converts to a Vector3 with z 0, so the start point sits at z 0 while the end
		// point later gets DEPTH.
		m_ptrLine.SetPosition(0, originPos);
		//set the target position
		movingPos = originPos;
	}
	#endregion
	
	public void Update()
	{	
		// Update the line position to find the target position
		if (m_ptrILineObject != null && m_trAsteroid != null)
		{
			MoveLaserTargetPosition(); 
		}
		else
		{
			// A missing line object or target ends the beam: the owner queues this laser for
			// removal.
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DESTROY_LASER, this);
		}
	}

	public void Destroy()
	{
		if (m_ptrILineObject != null)
		{
			GameObject.Destroy(m_ptrILineObject);
		}
		m_pszShootingEffect = null;
	}
	private void MoveLaserTargetPosition()
	{

		Vector2 asteroidPos = new Vector2(0f, 0f);
		float distance = 0;


		if (m_trAsteroid != null)
		{
			asteroidPos  = new Vector2(m_trAsteroid.position.x, m_trAsteroid.position.y); 
			// LaserTargetPosition advances the tip one step before the distance is measured, and
			// the call below advances it again.
			distance = Vector2.Distance(asteroidPos, LaserTargetPosition());
		}
		//if the distance is less than min distance
		//Check if the laser is touching the target wether it is asteroid or comet
		//If so , no of touch is less than comet touch count then change to next asteroid
		//If query condition is true destroy the asteroid

		if (distance <= MIN_DISTANCE)
		{
			// The hit is resolved before DisableLaser asks for removal; the end point below is
			// still written this frame.
			GenerateShootingEffectAtAsteroidPosition();
			//stop the laser from moving the target
			DisableLaser();
		}
		Vector2 laserPos = LaserTargetPosition();
		Vector3 pos = new Vector3(laserPos.x, laserPos.y, DEPTH);
		m_ptrLine.SetPosition(1, pos);
	}

	private void GenerateShootingEffect(Vector3 pos, float destroyTime = 0.20f)
	{
		SoundManager.SharedInstance.playSound(
				SoundManager.ALLSOUNDS.ID_Asteroid_Sequence_Asteroid_Explode_1,
				1.0f,
				false,
				0,
				0);

		GameObject smallShootingEffect = Utility.instantiateGameObjectFormBundle(null, m_pszShootingEffect[0]);
		// pos is a copy of the caller's vector, so forcing z to -2 only affects the flash.
		pos.z = -2.0f;
		smallShootingEffect.transform.position = pos;
		// The flash removes itself after destroyTime seconds: 0.2 when firing, 0.1 on a partial
		// hit.
		GameObject.Destroy(smallShootingEffect, destroyTime);
	}
	
	private Vector2 LaserTargetPosition()
	{
		Vector2 asteroidPos = new Vector2(m_trAsteroid.position.x, m_trAsteroid.position.y);	
		// The tip moves at most 1000 units per second; at 60 frames per second that is about 16.7
		// units per call. It stops on the target without overshooting.
		movingPos = Vector2.MoveTowards(movingPos,asteroidPos, Time.deltaTime * 1000.0f);
		return movingPos;
	}
	
	private void GenerateShootingEffectAtAsteroidPosition()
	{
		if (m_trAsteroid != null)
		{
			int cometTouchCount =  AsteroidManager.SharedInstance().GetAsteroidTouchCount(m_trAsteroid.name);
			
			// With a count of 3 and 2 taps, the target survives and a small flash appears instead.
			if ((GetNoOfTap(m_trAsteroid) >= cometTouchCount))
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DESTROY_ASTEROID, m_trAsteroid);
			}
			else
			{
				GenerateShootingEffect(targetPos, 0.10f);
			}
		}
		else
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DESTROY_LASER, this);
		}
	}

	private int GetNoOfTap(Transform curAsteroid)
	{
		int noOfTap = 0;
		
		// The stored target's tag picks which component supplies the tap count; without that
		// component the count stays 0.
		if (m_trAsteroid.tag == "Comet")
		{
			if (curAsteroid != null && curAsteroid.GetComponent<Comet>() != null)
			{
				noOfTap =  curAsteroid.GetComponent<Comet>().GetNoOfTap();
			}
		}
		else
		{
			if (curAsteroid != null && curAsteroid.GetComponent<Asteroid>() != null)
			{
				noOfTap =  curAsteroid.GetComponent<Asteroid>().GetNoOfTap();
			}
		}
		
		return noOfTap;
	}
	
	private void DisableLaser()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DESTROY_LASER, this);
	}
}
