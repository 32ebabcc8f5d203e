/*
 * Drives one collectible reward. It stays hidden for half a second, then drifts left until it
 * leaves the screen, unless a touch lands on it. A touch found by raycast marks it touched and
 * stores that touch's index. While touched, it flies toward the ship trigger with a looping
 * tractor sound, and it goes back to drifting when that same touch ends. An EVENT_DESTROY_REWARD
 * naming this object while it is touched sends out its score and type and then destroys it.
 */
using System;
using System.Collections;
using UnityEngine;

public class Reward : MonoBehaviour, IEventListener
{
	#region PrivateVariables
	
	/// <summary>
	/// Seconds after Start before the sprite is shown.
	/// </summary>
	private float timeGap = 0.5f;
	public int m_iScore;
	public RewardManager.ERewardType m_eRewardType;
	private bool IsTouched;
	/// <summary>
	/// Index of the touch holding this reward, or -1 when none.
	/// </summary>
	private int touchIndex = -1;
	
	private float generationTime;
	private AudioSource m_RewardMovingSound;
	#endregion

	#region InitialisationMethods
	
	public void Start()
	{
		GetComponent<SpriteRenderer>().enabled = false;
		generationTime = Time.time ;
		RegisterEvents();
	}
	
	#endregion
	
	#region UpdatingMethods
	
	public void Update()
	{		
		if(!GetComponent<SpriteRenderer>().enabled)
		{
			if (Time.time > generationTime + timeGap)
			{
				GetComponent<SpriteRenderer>().enabled = true;
			}
		}
		
		GetComponent<BoxCollider>().enabled = true;
		if (IsTouched == true)
		{
			// Pulled toward the ship trigger at 600 units per second; the changed tag marks it as
			// being collected.
			gameObject.transform.position =
				Vector3.MoveTowards(gameObject.transform.position,Const.g_ptrSpaceShipTrigger.transform.position,600.0f * Time.deltaTime);
			gameObject.tag = "DestroyingReward";
			// The looping sound starts only while the field is still null.
			if (SoundManager.SharedInstance.isSFXEnable && m_RewardMovingSound == null)
			{
				m_RewardMovingSound = SoundManager.SharedInstance.playSound(
													SoundManager.ALLSOUNDS.ID_Asteroid_Sequence_Tractor_Beam_3,  
													1.0f, 
													true,
													1,
													-1);
			}
		}
		
		if (IsTouched == false)
		{
			Transform rewardTransform = gameObject.transform;
			rewardTransform.Translate(Vector3.left * Time.deltaTime * 100.0f, Space.World);
			gameObject.tag = "Reward";
	
			// World position of the screen's bottom-left corner; a reward whose x is left of it
			// has drifted off screen.
			Vector3 pos = CurrentObject.GetWorldPosForScreenPoint(new Vector3( 0.0f, 0.0f, 0.0f) );
			if( rewardTransform.transform.position.x < pos.x)
			{
				Destroy(gameObject);
			}
			if (m_RewardMovingSound != null)
			{
				if (m_RewardMovingSound.isPlaying  )
				{
					SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_Asteroid_Sequence_Tractor_Beam_3, true, false);
				}
			}
		}
	}
	#endregion
	
	public void SetRewardDetails( RewardManager.ERewardType rewardType ,int score)
	{
		m_iScore = score;
		m_eRewardType = rewardType;
	}

	public void OnDestroy()
	{
		UnRegisterEvents();
	}

	#region Event Handling
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MULTITOUCH_START, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MULTITOUCH_END, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_END, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_DESTROY_REWARD, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MULTITOUCH_START, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MULTITOUCH_END, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_END, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DESTROY_REWARD, this);
	}
	
	public void Event_Handler_Callback(EventId type, object data) 
	{
		switch (type)
		{
		case EventId.EVENT_MULTITOUCH_START:
			// data is a Hashtable with a Vector2 screen position under "pos" and an int under
			// "index".
			Vector3 touch = Camera.main.ScreenToWorldPoint((Vector2)((Hashtable)data)["pos"]);
			// The ray starts at z -2000 and runs 2000 units along +z, reaching up to z 0; only a
			// hit on this reward counts.
			touch.z = -2000;
			RaycastHit pHit;
			if (Physics.Raycast(touch, Vector3.forward, out pHit, 2000))
			{
				if (pHit.transform == transform)
				{
					IsTouched = true;
					touchIndex = (int) ((Hashtable) data)["index"];
				}
			}            
			break;
		case EventId.EVENT_MULTITOUCH_END:
			if (touchIndex != -1)
			{
				// Only the touch that grabbed the reward can release it; other touches ending
				// leave it touched.
				if (touchIndex == (int)((Hashtable)data)["index"])
				{
					touchIndex = -1;
					IsTouched = false;
				}	
			}
	
			break;
		case EventId.EVENT_DESTROY_REWARD:
			// Every reward receives this event; only the touched one whose GameObject is the data
			// pays out.
			if(IsTouched == true && gameObject == (GameObject)data)
			{
				int score = m_iScore;
				RewardManager.ERewardType rewardType = (RewardManager.ERewardType)m_eRewardType;
				Hashtable scoreData = new Hashtable();
				scoreData.Add("Score",score);
				scoreData.Add("RewardType",rewardType);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_GENERATE_SCORE, scoreData);
				Destroy(gameObject);
			}
	
			// This stop runs in every reward whose sound is playing, not only the named one, and
			// it stops by sound id.
			if (m_RewardMovingSound != null)
			{
				if (m_RewardMovingSound.isPlaying  )
				{
					SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_Asteroid_Sequence_Tractor_Beam_3, true, false);
				}
			}
			break;
		}
	}
	#endregion
			
}
