/*
 * Base for weapons: subclasses override Update each frame and set the target and the reached flag
 * that GetTarget and GetReachedTarget expose.
 */
using UnityEngine;

/// <summary>
/// Provide basic functioning for every weapon.
/// </summary>
public class Weapon
{
	protected const float TRAVEL_SPEED = 13000.0f;
	protected Vector3 originPos;
	protected Vector3 targetPos;		
	protected Vector3 movingPos;
	/// <summary>
	/// Stays false until a subclass's Update sets it.
	/// </summary>
	protected bool m_bIsTargetReached;
	
	public bool m_TargetReachedAnimPlayed = false;
	
	protected Transform m_TargetShip;	
	
	public virtual void Update()
	{	
	}
	
	public Transform GetTarget()
	{
		return m_TargetShip;
	}
	
	public bool GetReachedTarget()
	{
		return m_bIsTargetReached;
	}
}
