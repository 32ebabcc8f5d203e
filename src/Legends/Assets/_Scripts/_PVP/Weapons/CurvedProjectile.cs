/*
 * Spawns a bullet and, on each Update, moves it at constant x speed toward the target while its
 * height swings on a decaying cosine whose centre drifts to the target's height.
 */
using UnityEngine;


/// <summary>
/// Make the curved projectile that moves in a irregular zig zag fashion towards the target.
/// </summary>
public class CurvedProjectile : Weapon 
{
	float startpos;
	GameObject m_ProjectileObject;
	public float floatspeed = 2;
	public float start_y_postition = 10;
	public float centerpoint = -0.05f;
	public float decreaseheight = 0.5f;
	public float forwardspeed = 2;
	public float targetyposition = 1f;
	public CurvedProjectile(Vector3 startPos, Transform asteroid, Transform laserParent, string materialName)
	{
		m_ProjectileObject = Object.Instantiate((Resources.Load("Prefabs/bullet") as GameObject)) as GameObject;
		originPos = startPos;
		m_TargetShip = asteroid;
		targetPos = asteroid.position;
		start_y_postition = originPos.y;
		targetyposition = asteroid.position.y;
		m_ProjectileObject.transform.position = originPos;	
		m_ProjectileObject.transform.parent= laserParent;
	}
	
	public override void Update()
	{
		Vector3 pos = m_ProjectileObject.transform.position;
		// The swing amplitude shrinks and its centre drifts in the lines below, which narrows the
		// zig zag over time.
		pos.y =  Mathf.Cos(Time.time * floatspeed) * start_y_postition - centerpoint;
		pos.x += Mathf.Sign(targetPos.x - originPos.x) * forwardspeed * Time.deltaTime;
		// The inner Lerp yields Time.deltaTime clamped to 1, so the amplitude loses that fraction
		// each frame, about 1.7% at 60 fps.
		start_y_postition = Mathf.Lerp(start_y_postition,0,Mathf.Lerp(0,1,1 * Time.deltaTime));
		decreaseheight = Mathf.Lerp(decreaseheight,1,0.3f * Time.deltaTime);
		centerpoint = Mathf.Lerp(centerpoint,-targetyposition,decreaseheight * Time.deltaTime);
		m_ProjectileObject.transform.position = pos;
		// Becomes true once the remaining x distance changes sign, meaning the bullet has crossed
		// the target's x.
		m_bIsTargetReached = Mathf.Sign(targetPos.x - pos.x) != Mathf.Sign(targetPos.x - originPos.x);
		float angle = Mathf.Atan2(pos.x,targetyposition);
		m_ProjectileObject.transform.rotation = Quaternion.Euler(0,0,-angle * Mathf.Rad2Deg);
	}
}
