/*
 * Runs each frame's behaviour for one avatar while the map is not loading: it keeps the speech
 * bubble's mirroring in step with the avatar, fades the avatar's sprites in or out for beaming,
 * and drives walking along the pathfinder's solved path. EAvatarStateHolder snapshots the avatar's
 * transform, flags and hotspot target in one value. SetOTDepth sets the avatar's z position and
 * layers its body-part sprite depths around it. Update and the other partial-class members share
 * state through the m_ fields, the pathfinder and the map's static tile array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;

public partial class Avatar : IEventListener
{
	public struct EAvatarStateHolder
	{
		public Transform parent;
		public LayerMask layer;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
		public E_AVATAR_STATES state;
		public bool isInChallenge;
		public bool isActive;
		public bool isSick;
		public bool isGameObjectActive;
		public EMoveType moveType;
		public HotSpots currentTargetHotspot;
		public Vector2 currentTargetHotspotPos;
		
		/// <summary>
		/// Position, rotation and scale are read as local values, so they only have meaning
		/// relative to the captured parent.
		/// </summary>
		public EAvatarStateHolder(Avatar _avatar)
		{
			parent = _avatar.GetAvatarGameObject().transform.parent;
			layer = _avatar.GetAvatarGameObject().layer;
			position = _avatar.GetAvatarGameObject().transform.localPosition;
			rotation = _avatar.GetAvatarGameObject().transform.localRotation;
			scale = _avatar.GetAvatarGameObject().transform.localScale;
			state = _avatar.GetState();
			isInChallenge = _avatar.m_IsInChallenge;
			isActive = _avatar.m_IsActive;
			isSick = _avatar.m_IsSick;
			isGameObjectActive = _avatar.GetAvatarGameObject().activeSelf;
			moveType = _avatar.currentMoveTypeState;
			currentTargetHotspot = _avatar.m_CurrentTargetHotspot;
			currentTargetHotspotPos = _avatar.m_v2RoomHotspotDestination;
		}
	}
	
	public void Update()
	{
		// While the map is loading, the whole frame is skipped, including fades and movement.
		if(Map.GetSharedInstance().GetLoading())
		{
			return;
		}
		
		if(m_ptrISpeechBubble != null)
		{
			// When the bubble's parent has a negative x scale, the bubble's x scale becomes minus
			// its own x scale times the avatar's x scale; for example, bubble 2 and avatar -1 give
			// -1 * 2 * -1 = 2.
			if(m_ptrISpeechBubble.transform.parent.localScale.x < 0.0f)
			{
				Vector3 parentScale = m_ptrISpeechBubble.transform.localScale;
				parentScale.x = -1.0f * parentScale.x * m_ptrGameObject.transform.localScale.x;
				m_ptrISpeechBubble.transform.localScale = parentScale;
			}
		}
		
		// Alpha rises by 0.5 per second, so a fade from 0 to 1 takes about two seconds.
		if(m_bFadeIn)
		{
			// A VIP fades only the sprite on its first child, not the m_OTBody and m_OTHead
			// arrays.
			if(m_bIsVIP)
			{
				GameObject childObject = m_ptrGameObject.transform.GetChild(0).gameObject;
				OTAnimatingSprite animSprite = childObject.GetComponent<OTAnimatingSprite>();
				animSprite.alpha += 0.5f * Time.deltaTime;
				if(animSprite.alpha >= 1.0f)
				{
					m_bFadeIn = false;
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_AVATAR_BEAMED_IN,this);
					StopBeamAnimation();
					// Only on the tile at row 31, column 3 does a finished fade-in start walking
					// and activate the avatar.
					if(m_ptrCurrentOccupiedTile == Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)])
					{
						SetState(E_AVATAR_STATES.STATE_WALK);
						SetActive(true);
						m_ptrGameObject.SetActive(true);
					}
				}
			}
			else
			{
				PlayBeamAnimation();
				for(int __i = 0; __i < m_OTBody.Length; ++__i)
				{
					m_OTBody[__i].alpha += 0.5f * Time.deltaTime;
				}
				for(int __i = 0; __i < m_OTHead.Length; ++__i)
				{
					m_OTHead[__i].alpha += 0.5f * Time.deltaTime;
				}
				// Completion is judged from the first body sprite alone, so every body and head
				// sprite is assumed to fade at the same rate.
				if(m_OTBody[0].alpha >= 1.0f)
				{
					m_bFadeIn = false;
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_AVATAR_BEAMED_IN,this);
					StopBeamAnimation();
					// A non-VIP finishing elsewhere is put in NONE, which lets MoveInRoom take
					// over once the avatar is active.
					if(m_ptrCurrentOccupiedTile == Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)])
					{
						SetState(E_AVATAR_STATES.STATE_WALK);
						SetActive(true);
					}
					else
					{
						SetState(E_AVATAR_STATES.NONE);
					}
				}
			}
		}
		
		if(m_bFadeOut)
		{
			if(m_bIsVIP)
			{
				GameObject childObject = m_ptrGameObject.transform.GetChild(0).gameObject;
				OTAnimatingSprite animSprite = childObject.GetComponent<OTAnimatingSprite>();
				animSprite.alpha -= 0.5f * Time.deltaTime;
				if(animSprite.alpha <= 0.0f)
				{
					m_bFadeOut = false;
					// Unlike the beam-in event, the beam-out event is sent without the avatar as
					// an argument.
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_AVATAR_BEAMED_OUT);
					StopBeamAnimation();
					if(m_ptrCurrentOccupiedTile == Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)])
					{
						// Alpha is reset to 1 before hiding, so the sprite is fully visible the
						// next time the object is shown.
						animSprite.alpha = 1.0f;
						SetActive(false);
						SetState(E_AVATAR_STATES.STATE_INACTIVE);
						m_ptrGameObject.SetActive(false);
						if(markForDestroy)
						{
							this.Destroy();
						}
					}
				}
			}
			else
			{
				for(int __i = 0; __i < m_OTBody.Length; ++__i)
				{
					m_OTBody[__i].alpha -= 0.5f * Time.deltaTime;
				}
				for(int __i = 0; __i < m_OTHead.Length; ++__i)
				{
					m_OTHead[__i].alpha -= 0.5f * Time.deltaTime;
				}
				if(m_OTBody[0].alpha <= 0.0f)
				{
					m_bFadeOut = false;
					StopBeamAnimation();
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_AVATAR_BEAMED_OUT);
					SetState(E_AVATAR_STATES.NONE);
					// Sprites are restored to full alpha and the avatar deactivated only on the
					// row 31, column 3 tile; elsewhere it just stays at zero alpha in state NONE.
					if(m_ptrCurrentOccupiedTile == Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)])
					{
						for(int __i = 0; __i < m_OTBody.Length; ++__i)
						{
							m_OTBody[__i].alpha = 1.0f;
						}
						for(int __i = 0; __i < m_OTHead.Length; ++__i)
						{
							m_OTHead[__i].alpha = 1.0f;
						}
						SetActive(false);
						SetState(E_AVATAR_STATES.STATE_INACTIVE);
						m_ptrGameObject.SetActive(false);
					}
				}
			}
		}
		
		if (m_IsActive)
		{
			CheckAndPlayNextDoorAnim();
			
			if(!m_IsInChallenge)
			
			{
				RaycastHit hit;
				// Tiles are looked up only while no tile is occupied; every non-null tile is
				// tested, so if several are touched the last one in the array wins.
				if (m_ptrCurrentOccupiedTile == null && Physics.Raycast(m_ptrGameObject.transform.position, Vector3.forward, out hit, 1000, Tile.TileLayerMask()) && hit.collider)
				{
					foreach( Tile t in Map.m_pszTileArray)
					{
						if(t == null)
						{
							continue;
						}
						if(t.IsTouched(hit.collider))
						{
							m_ptrCurrentOccupiedTile = t;
							currentMoveTypeState = EMoveType.ENTERED_ROOM;
						}
					}
				}
				
				// A pending path, where start differs from a non-null end, forces the walk state
				// every frame and overrides any other state.
				if(m_ptrPathFinder.start != m_ptrPathFinder.end && m_ptrPathFinder.end != null)
				{
					m_eCurrentAvatarState = E_AVATAR_STATES.STATE_WALK;
				}
				
				switch(m_eCurrentAvatarState)
				{
				case E_AVATAR_STATES.STATE_INACTIVE:
				{
					break;
				}
				
				case E_AVATAR_STATES.NONE:
				{
					MoveInRoom();
					break;
				}
				case E_AVATAR_STATES.STATE_WALK:
				{
					if(m_ptrPathFinder.solvedPath.Count > 0)
					{
						SetPreviousTargetTile(null);
						// The move target is the next path node, shifted 13 units down in y.
						Vector3 MovePosition = m_ptrPathFinder.solvedPath[0].transform.position;
						MovePosition.y -= 13;
						// Movement is in x and y only; z is put back so the depth set by
						// SetOTDepth is kept.
						Vector3 ptrNewPos = (Vector3)Vector2.MoveTowards(m_ptrGameObject.transform.position, MovePosition, m_currentSpeed * Time.deltaTime);
						ptrNewPos.z = m_ptrGameObject.transform.position.z;
						m_ptrGameObject.transform.position = ptrNewPos;
						// The x scale sign is flipped so the sprite faces the node; when x
						// positions are equal, facing is left unchanged.
						if(m_ptrGameObject.transform.position.x > m_ptrPathFinder.solvedPath[0].transform.position.x)
						{
							if(m_ptrGameObject.transform.localScale.x > 0.0f)
							{
								Vector3 scale = m_ptrGameObject.transform.localScale;
								scale.x *= -1.0f;
								m_ptrGameObject.transform.localScale = scale;
							}
						}
						else if(m_ptrGameObject.transform.position.x < m_ptrPathFinder.solvedPath[0].transform.position.x)
						{
							if(m_ptrGameObject.transform.localScale.x < 0.0f)
							{
								Vector3 scale = m_ptrGameObject.transform.localScale;
								scale.x *= -1.0f;
								m_ptrGameObject.transform.localScale = scale;
							}
						}
						// A node counts as reached within 1 unit, or at once if the occupied tile
						// is already the path end; the node is popped and the pathfinder's start
						// moved to it.
						if(Vector2.Distance(m_ptrGameObject.transform.position, MovePosition) < 1.0f || m_ptrCurrentOccupiedTile.getTileGameObject() == m_ptrPathFinder.end)
						{
							m_ptrCurrentOccupiedTile = m_ptrPathFinder.solvedPath[0].tile;
							m_ptrPathFinder.solvedPath.RemoveAt(0);
							m_ptrPathFinder.start = m_ptrCurrentOccupiedTile.getTileGameObject();
							currentMoveTypeState = EMoveType.ENTERED_ROOM;
							if(m_ptrCurrentOccupiedTile.getTileGameObject() == m_ptrPathFinder.end)
							{
								if(m_ptrCurrentOccupiedTile == Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)])
								{
									currentMoveTypeState = EMoveType.ENTERED_ROOM;
								}

								// At the path end the avatar leaves the target tile's walking
								// list, clears its target, returns to NONE and announces the tile
								// it reached.
								m_ptrTargetTile.m_AvatarsWalkingList.Remove(this);
								m_ptrTargetTile = null;
								m_bAvatarMovingToTargetTile = false;
								SetState(E_AVATAR_STATES.NONE);
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_REACHED_DESTINATION,m_ptrCurrentOccupiedTile);
							}
						}
					}
					else
					{
						// With an empty path during tutorial step index 3 with step count 1, the
						// avatar is placed on tile (28, 3) and finishes there if that tile is the
						// path end.
						if(MainDriver.g_bIsShipTutorialRunning && TutorialController.getSharedInstance().getCurrentTutorialStepIndex() == 3 && TutorialController.getSharedInstance().getCurrentTutorialStepCount() == 1)
						{
							Tile pOccupiedTile = Tile.getTilePtr(28, 3);
							if(pOccupiedTile != null)
							{
								m_ptrCurrentOccupiedTile = pOccupiedTile;
								currentMoveTypeState = EMoveType.ENTERED_ROOM;
								if(m_ptrCurrentOccupiedTile.getTileGameObject() == m_ptrPathFinder.end)
								{
									m_ptrPathFinder.start = m_ptrCurrentOccupiedTile.getTileGameObject();
									if(m_ptrCurrentOccupiedTile == Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)])
									{
										currentMoveTypeState = EMoveType.ENTERED_ROOM;
									}
									if(m_ptrTargetTile != null)
									{
										m_ptrTargetTile.m_AvatarsWalkingList.Remove(this);
									}
									m_bAvatarMovingToTargetTile = false;
									SetState(E_AVATAR_STATES.NONE);
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_REACHED_DESTINATION,m_ptrCurrentOccupiedTile);
								}
							}
						}
						// The target tile is cleared whenever the path is empty, whether or not
						// the tutorial branch ran.
						m_ptrTargetTile = null;
					}
					break;
				}
				}
			}
		}
	}
	
	/// <summary>
	/// For example, pos 100 gives z 100; head-array sprites named with "head" get 100 and the rest
	/// 95; body sprites named with "shoulder" or "logo" get 99, "neck" gets 98, and others get 100.
	/// </summary>
	public void SetOTDepth(int pos)
	{
		m_ptrGameObject.transform.position = new Vector3(m_ptrGameObject.transform.position.x, m_ptrGameObject.transform.position.y, pos);
		foreach(OTAnimatingSprite otAnimSprite in m_OTHead)
		{
			// The head test lower-cases the name first, while the body tests below match the names
			// case-sensitively.
			otAnimSprite.depth = otAnimSprite.gameObject.name.ToLower().Contains("head")?pos:pos-5;
		}
		foreach(OTAnimatingSprite otAnimSprite in m_OTBody)
		{
			if(otAnimSprite.name.Contains("shoulder")||
			        otAnimSprite.name.Contains("logo"))
			{
				otAnimSprite.depth = pos-1;
			}
			else if(otAnimSprite.name.Contains("neck"))
			{
			    otAnimSprite.depth = pos-2;
			}
			else
			{
			    otAnimSprite.depth = pos;
			}
		}
	}
}
