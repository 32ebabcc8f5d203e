/*
 * Reacts when the spaceship's trigger collider touches tagged objects. It destroys asteroids and
 * comets and raises the matching event so reward and score code can respond.
 */
using UnityEngine;
using System.Collections;

public class SpaceShipTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "DestroyingReward")
		{
			EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_DESTROY_REWARD, other.transform.gameObject);
		}
		if (other.tag == "SelfAsteroid")
		{
			// Object.Destroy is deferred to the end of the frame, so the position is still
			// readable for the event below.
			Object.Destroy(other.gameObject);
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_GENERATE_SELFASTEROID_REWARD, other.transform.position);
		}
		if (other.tag == "Comet")
		{
			Object.Destroy(other.transform.parent.gameObject);
			Hashtable htCometData = new Hashtable();
			htCometData.Add("Pos", other.transform.position);
			htCometData.Add("CometName", other.transform.name);
			EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_COMET_COLLIDED, htCometData);
		}
	}
}
