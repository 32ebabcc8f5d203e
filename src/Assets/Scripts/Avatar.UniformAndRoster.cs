/*
 * Dresses and tints an avatar's uniform sprites for a uniform generation, and keeps a stack of
 * saved placement and state snapshots for the avatar. It also offers static roster queries for
 * assigning or reserving officers by rank. SetUniformCode must run before SetUniformColor, because
 * the colour and animation code reads m_generation. SetUniformColor fills m_OTBody and then calls
 * SetUniformAnimation, which indexes into that array. SetAssignedOfficerAtRank uses the state
 * stack to hand the outgoing officer's saved placement to the incoming officer through
 * RestoreSpecificState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class Avatar : IEventListener
{
	/// <summary>
	/// Swaps the body, leg and logo animations in m_OTBody to match the generation code and the
	/// avatar's gender. Any gender other than MALE takes the female branch. An unmatched code
	/// leaves every sprite as it was. m_OTBody must already hold at least seven sprites, because
	/// slots 1 to 6 are indexed directly. Their order is the hierarchy order returned by
	/// GetComponentsInChildren in SetUniformColor.
	/// </summary>
	public void SetUniformAnimation ()
	{
		string generationCode = m_generation.code;
		
		if (generationCode.CompareTo ("o882") == 0) {
			if (m_eAvatarGender == EAvatarGender.MALE) {
			
				OTAnimation bodyAnimation = OT.AnimationByName ("officer_body");
				OTAnimation legAnimation = OT.AnimationByName ("officer_leg");
				OTAnimation badgeAnimation = OT.AnimationByName ("officer_logo");
			
				// The as-cast gives null if the container is not an OTSpriteAtlasCocos2D, and
				// reading .texture on it below would then throw.
				OTSpriteAtlasCocos2D anim = OT.ContainerByName ("officer_body") as OTSpriteAtlasCocos2D;
			
				// Only slots 2 and 3 get the new atlas in this branch. Slot 4 gets a new animation
				// but keeps whatever container it already had.
				m_OTBody [2].spriteContainer = anim;
				m_OTBody [3].spriteContainer = anim;
			
				m_OTBody [2].texture = anim.texture;
				m_OTBody [3].texture = anim.texture;
			
				m_OTBody [2].animation = bodyAnimation;
				m_OTBody [3].animation = legAnimation;
				m_OTBody [4].animation = badgeAnimation;
			
				// Slot 1 is switched on only for "o882". Slots 5 and 6 are used only by the
				// "o3187"/"o3925" branch, so they are hidden here.
				m_OTBody [1].gameObject.SetActive (true);
				m_OTBody [5].gameObject.SetActive (false);
				m_OTBody [6].gameObject.SetActive (false);
			} else {
			
				OTAnimation fMbodyAnimation = OT.AnimationByName ("femaleofficer_body");
				OTAnimation fMlegAnimation = OT.AnimationByName ("femaleofficer_leg");
				OTAnimation fMbadgeAnimation = OT.AnimationByName ("femaleofficer_logo");
			
				OTSpriteAtlasCocos2D fManim = OT.ContainerByName ("femaleofficer_body") as OTSpriteAtlasCocos2D;
			
				m_OTBody [2].spriteContainer = fManim;
				m_OTBody [3].spriteContainer = fManim;
			
				m_OTBody [2].texture = fManim.texture;
				m_OTBody [3].texture = fManim.texture;
			
				m_OTBody [2].animation = fMbodyAnimation;
				m_OTBody [3].animation = fMlegAnimation;
				m_OTBody [4].animation = fMbadgeAnimation;
			
				m_OTBody [1].gameObject.SetActive (true);
				m_OTBody [5].gameObject.SetActive (false);
				m_OTBody [6].gameObject.SetActive (false);
			}
		} else if (generationCode.CompareTo ("o932") == 0) {
			if (m_eAvatarGender == EAvatarGender.MALE) {
			
				OTAnimation bodyAnimation = OT.AnimationByName ("TNG_male_body");
				OTAnimation legAnimation = OT.AnimationByName ("TNG_male_leg");
				OTAnimation badgeAnimation = OT.AnimationByName ("TNG_male_logo");
			
				OTSpriteAtlasCocos2D anim = OT.ContainerByName ("TNG_male") as OTSpriteAtlasCocos2D;
			
				m_OTBody [2].spriteContainer = anim;
				m_OTBody [3].spriteContainer = anim;
			
				m_OTBody [2].texture = anim.texture;
				m_OTBody [3].texture = anim.texture;
			
				m_OTBody [2].animation = bodyAnimation;
				m_OTBody [3].animation = legAnimation;
				m_OTBody [4].animation = badgeAnimation;
			
				// Unlike "o882", this generation hides slot 1 as well as slots 5 and 6.
				m_OTBody [1].gameObject.SetActive (false);
				m_OTBody [5].gameObject.SetActive (false);
				m_OTBody [6].gameObject.SetActive (false);
			} else {
			
				OTAnimation fMbodyAnimation = OT.AnimationByName ("TNG_female_body");
				OTAnimation fMlegAnimation = OT.AnimationByName ("TNG_female_leg");
				OTAnimation fMbadgeAnimation = OT.AnimationByName ("TNG_female_logo");
			
				OTSpriteAtlasCocos2D fManim = OT.ContainerByName ("TNG_female") as OTSpriteAtlasCocos2D;
			
				m_OTBody [2].spriteContainer = fManim;
				m_OTBody [3].spriteContainer = fManim;
			
				m_OTBody [2].texture = fManim.texture;
				m_OTBody [3].texture = fManim.texture;
			
				m_OTBody [2].animation = fMbodyAnimation;
				m_OTBody [3].animation = fMlegAnimation;
				m_OTBody [4].animation = fMbadgeAnimation;
			
				m_OTBody [1].gameObject.SetActive (false);
				m_OTBody [5].gameObject.SetActive (false);
				m_OTBody [6].gameObject.SetActive (false);
			}
		} else if (generationCode.CompareTo ("o1826") == 0) {
			if (m_eAvatarGender == EAvatarGender.MALE) {
			
				OTAnimation bodyAnimation = OT.AnimationByName ("WOK_male_body");
				OTAnimation legAnimation = OT.AnimationByName ("WOK_male_leg");
				OTAnimation badgeAnimation = OT.AnimationByName ("WOK_male_logo");
			
				OTSpriteAtlasCocos2D anim = OT.ContainerByName ("WOK_male") as OTSpriteAtlasCocos2D;
			
				m_OTBody [2].spriteContainer = anim;
				m_OTBody [3].spriteContainer = anim;
			
				m_OTBody [2].texture = anim.texture;
				m_OTBody [3].texture = anim.texture;
			
				m_OTBody [2].animation = bodyAnimation;
				m_OTBody [3].animation = legAnimation;
				m_OTBody [4].animation = badgeAnimation;
			
				m_OTBody [1].gameObject.SetActive (false);
				m_OTBody [5].gameObject.SetActive (false);
				m_OTBody [6].gameObject.SetActive (false);
			} else {
			
				OTAnimation fMbodyAnimation = OT.AnimationByName ("WOK_female_body");
				OTAnimation fMlegAnimation = OT.AnimationByName ("WOK_female_leg");
				OTAnimation fMbadgeAnimation = OT.AnimationByName ("WOK_female_logo");
			
				OTSpriteAtlasCocos2D fManim = OT.ContainerByName ("WOK_female") as OTSpriteAtlasCocos2D;
			
				m_OTBody [2].spriteContainer = fManim;
				m_OTBody [3].spriteContainer = fManim;
			
				m_OTBody [2].texture = fManim.texture;
				m_OTBody [3].texture = fManim.texture;
			
				m_OTBody [2].animation = fMbodyAnimation;
				m_OTBody [3].animation = fMlegAnimation;
				m_OTBody [4].animation = fMbadgeAnimation;
			
				m_OTBody [1].gameObject.SetActive (false);
				m_OTBody [5].gameObject.SetActive (false);
				m_OTBody [6].gameObject.SetActive (false);
			}
		} else if (generationCode.CompareTo ("o3187") == 0 || generationCode.CompareTo("o3925") == 0) {
		
			if (m_eAvatarGender == EAvatarGender.MALE) {
			
				OTAnimation bodyAnimation = OT.AnimationByName ("VOY_male_body");
				OTAnimation legAnimation = OT.AnimationByName ("VOY_male_leg");
				OTAnimation badgeAnimation = OT.AnimationByName ("VOY_male_logo");
				OTAnimation bodyAnimation2 = OT.AnimationByName ("VOY_male_neck");
				OTAnimation bodyAnimation3 = OT.AnimationByName ("VOY_male_shoulder");
			
				// Only this branch writes the container and texture into slots 4, 5 and 6, so all
				// five slots draw from the same atlas.
				OTSpriteAtlasCocos2D anim = OT.ContainerByName ("VOY_Male") as OTSpriteAtlasCocos2D;
			
				m_OTBody [2].spriteContainer = anim;
				m_OTBody [3].spriteContainer = anim;
				m_OTBody [4].spriteContainer = anim;
				m_OTBody [5].spriteContainer = anim;
				m_OTBody [6].spriteContainer = anim;
			
				m_OTBody [2].texture = anim.texture;
				m_OTBody [3].texture = anim.texture;
				m_OTBody [4].texture = anim.texture;
				m_OTBody [5].texture = anim.texture;
				m_OTBody [6].texture = anim.texture;
			
				m_OTBody [2].animation = bodyAnimation;
				m_OTBody [3].animation = legAnimation;
				m_OTBody [4].animation = badgeAnimation;
				m_OTBody [5].animation = bodyAnimation2;
				m_OTBody [6].animation = bodyAnimation3;
			
				m_OTBody [1].gameObject.SetActive (false);
				m_OTBody [5].gameObject.SetActive (true);
				m_OTBody [6].gameObject.SetActive (true);

			} else {
			
				OTAnimation bodyAnimation = OT.AnimationByName ("VOY_female_body");
				OTAnimation legAnimation = OT.AnimationByName ("VOY_female_leg");
				OTAnimation badgeAnimation = OT.AnimationByName ("VOY_female_logo");
				OTAnimation bodyAnimation2 = OT.AnimationByName ("VOY_female_neck");
				OTAnimation bodyAnimation3 = OT.AnimationByName ("VOY_female_shoulder");
			
				OTSpriteAtlasCocos2D anim = OT.ContainerByName ("VOY_Female") as OTSpriteAtlasCocos2D;
			
				m_OTBody [2].spriteContainer = anim;
				m_OTBody [3].spriteContainer = anim;
				m_OTBody [4].spriteContainer = anim;
				m_OTBody [5].spriteContainer = anim;
				m_OTBody [6].spriteContainer = anim;
			
				m_OTBody [2].texture = anim.texture;
				m_OTBody [3].texture = anim.texture;
				m_OTBody [4].texture = anim.texture;
				m_OTBody [5].texture = anim.texture;
				m_OTBody [6].texture = anim.texture;
			
				m_OTBody [2].animation = bodyAnimation;
				m_OTBody [3].animation = legAnimation;
				m_OTBody [4].animation = badgeAnimation;
				m_OTBody [5].animation = bodyAnimation2;
				m_OTBody [6].animation = bodyAnimation3;
			
				m_OTBody [1].gameObject.SetActive (false);
				m_OTBody [5].gameObject.SetActive (true);
				m_OTBody [6].gameObject.SetActive (true);
			}
		}

	}


	/// <summary>
	/// Builds m_generation from entity group "oc89". It starts with the ship-wide
	/// "officersDressCode" HUD value, and a differing per-avatar "officerGeneration" replaces it.
	/// For example, with a dress code "o932" and avatar data holding "o1826", the Generation is
	/// built twice and ends as "o1826".
	/// </summary>
	public void SetUniformCode ()
	{
		string generationSp = (SessionManager.SharedInstance ().RetrieveHUDDetailsValue () ["officersDressCode"]).ToString ();

		m_generation = null;
		// The key must exist under "oc89"/"entities". If it does not, the indexer gives null and
		// Generation receives a null hashtable.
		Hashtable gCrewDataHash = ((MainDriver.g_hashEntityGroups ["oc89"] as Hashtable) ["entities"] as Hashtable) [generationSp] as Hashtable;
		m_generation = new Generation (gCrewDataHash);

		string avatarGeneration = null;
		if (this.m_hashAvatarData.ContainsKey ("officerGeneration")) {
			avatarGeneration = m_hashAvatarData ["officerGeneration"].ToString ();
		}
		// When the avatar's generation equals the dress code, the first Generation is kept and the
		// lookup is not repeated.
		if (avatarGeneration != null && avatarGeneration.CompareTo (generationSp) != 0) {
			m_generation = null;
			Hashtable generationHash = ((MainDriver.g_hashEntityGroups ["oc89"] as Hashtable) ["entities"] as Hashtable) [avatarGeneration] as Hashtable;
			m_generation = new Generation (generationHash);
		}
	}
	
	public Generation GetGeneration ()
	{
		return m_generation;
	}
	
	/// <summary>
	/// Tints the uniform sprites, handling three kinds of avatar in turn: crew (m_CrewInfo),
	/// officer (m_OfficerInfo), and anything else, which only caches the sprite arrays. Sprites are
	/// matched by lower-cased name substrings. The first match in the else-if chain wins, so a
	/// sprite named "body_leg" gets the body colour.
	/// </summary>
	public void SetUniformColor ()
	{
		if (m_CrewInfo != null) {
			Transform body = null;
			Transform head = null;
			Transform leg = null;
			if (m_ptrGameObject != null) {
				// FindChild searches only direct children by name, so "Body", "Head" and "Legs"
				// must sit directly under the avatar's root object.
				body = m_ptrGameObject.transform.FindChild ("Body");
				head = m_ptrGameObject.transform.FindChild ("Head");
				leg = m_ptrGameObject.transform.FindChild ("Legs");
			}
			
			if (body != null) {
				// The true argument includes inactive sprites. Slots 5 and 6 may be hidden when
				// this runs, and they still have to land in the array that SetUniformAnimation
				// indexes.
				m_OTBody = body.GetComponentsInChildren<OTAnimatingSprite> (true);
				SetUniformAnimation ();

				foreach (OTAnimatingSprite x in m_OTBody) {
					if (x.name.ToLower ().Contains ("body")) {
						// The crew path reads bodyColors at indices 0, 2, 4, 5 and 6. The array
						// needs at least seven entries whenever a neck or shoulder sprite is
						// present.
						x.tintColor = m_generation.crewUniformCode.bodyColors [0].color;
					} else if (x.name.ToLower ().Contains ("logo")) {
						x.tintColor = m_generation.crewUniformCode.bodyColors [2].color;
					} else if (x.name.ToLower ().Contains ("sleeve")) {
						x.tintColor = m_generation.crewUniformCode.bodyColors [4].color;
					} else if (x.name.ToLower().Contains("neck") ) {
						x.tintColor = m_generation.crewUniformCode.bodyColors [5].color;
					}
					else if(x.name.ToLower().Contains("shoulder") ) {
						x.tintColor = m_generation.crewUniformCode.bodyColors [6].color;
					}
					else if (x.name.ToLower().Contains("leg"))
					{						
						// Leg-named sprites under Body take m_BodyColor unless the generation is
						// "o3187" or "o3925". For those two the uniform's own leg colour is used.
						if(m_generation.code != "o3187" && m_generation.code != "o3925")
						{
							x.tintColor = m_BodyColor.color;
						}
						else
						{
							x.tintColor = m_generation.crewUniformCode.legColors [0].color;
						}
					}
				}
			}
			if (head != null) {
				m_OTHead = head.GetComponentsInChildren<OTAnimatingSprite> (true);
			}
			
			if (leg != null) {
				m_OTLeg = leg.GetComponentsInChildren<OTAnimatingSprite> (true);
				foreach (OTAnimatingSprite x in m_OTLeg) {
					if(m_generation.code != "o3187" && m_generation.code != "o3925"){
						// For crew, m_AvatarInfo is cast to OfficerInfo and its avatarInfo to
						// AvatarHumanInfo. Both casts throw InvalidCastException if the runtime
						// types differ.
						x.tintColor = ((AvatarHumanInfo)((OfficerInfo)m_AvatarInfo).avatarInfo).skinColor.color;
					}
					else{
						x.tintColor = m_generation.crewUniformCode.legColors [0].color;
					}
				}
			}
		} else if (m_OfficerInfo != null) {
			Transform body = null;
			Transform head = null;
			Transform leg = null;
			if (m_ptrGameObject != null) {
				body = m_ptrGameObject.transform.FindChild ("Body");
				head = m_ptrGameObject.transform.FindChild ("Head");
				leg = m_ptrGameObject.transform.FindChild ("Legs");
			}
			
			// VIP officers skip all re-skinning, so their Body, Head and Legs sprites and the
			// cached arrays keep their previous values.
			if (body != null && m_bIsVIP == false) {
				m_OTBody = body.GetComponentsInChildren<OTAnimatingSprite> (true);
				SetUniformAnimation ();
				Uniform uniformType;

				// Picks the colour set for the officer's department from the generation. An
				// unlisted uniform type leaves uniformType null. After that, any human sprite
				// matched by a uniform name other than "hand" would throw when bodyColors is read.
				switch (m_OfficerInfo.officerUniformType) {
				case EOfficerUniformType.captain:
					uniformType = m_generation.captain;
					break;
				case EOfficerUniformType.communication:
					uniformType = m_generation.communication;
					break;
				case EOfficerUniformType.counselor:
					uniformType = m_generation.counselor;
					break;
				case EOfficerUniformType.engineering:
					uniformType = m_generation.engineering;
					break;
				case EOfficerUniformType.helmsman:
					uniformType = m_generation.helmsman;
					break;
				case EOfficerUniformType.medical:
					uniformType = m_generation.medical;
					break;
				case EOfficerUniformType.science:
					uniformType = m_generation.science;
					break;
				case EOfficerUniformType.security:
					uniformType = m_generation.security;
					break;
				default:
					uniformType = null;
					break;
				}
						
				foreach (OTAnimatingSprite x in m_OTBody) {
					// Officer == Human
					if (m_OfficerInfo.avatarInfo.GetType () == typeof(AvatarHumanInfo)) {
						// "hand" is tested before "body", so hand sprites take the skin colour
						// even if their name also contains "body".
						if (x.name.ToLower ().Contains ("hand")) {
							x.tintColor = ((AvatarHumanInfo)m_OfficerInfo.avatarInfo).skinColor.color;
						} else if (x.name.ToLower ().Contains ("body")) {
							x.tintColor = uniformType.bodyColors [0].color;
						} else if (x.name.ToLower ().Contains ("logo")) {
							x.tintColor = uniformType.bodyColors [2].color;
						} else if (x.name.ToLower ().Contains ("sleeve")) {
							x.tintColor = uniformType.bodyColors [4].color;
						} else if (x.name.ToLower().Contains("neck") ) {
							x.tintColor = uniformType.bodyColors [5].color;
						}
						else if(x.name.ToLower().Contains("shoulder") ) {
							x.tintColor = uniformType.bodyColors [6].color;
						}
						else if (x.name.ToLower().Contains("leg"))
						{							
							if(m_generation.code != "o3187" && m_generation.code != "o3925")
							{
								x.tintColor = ((AvatarHumanInfo)m_OfficerInfo.avatarInfo).skinColor.color;
							}
							else{
								x.tintColor = uniformType.legColors [0].color;
							}
						}
					}
					
					// Officer == Alien
					if (m_OfficerInfo.avatarInfo.GetType () == typeof(AvatarAlienInfo)) {
						if (((AvatarAlienInfo)m_OfficerInfo.avatarInfo).uniformCode != null) {
							if (((AvatarAlienInfo)m_OfficerInfo.avatarInfo).uniformCode.bodyColors != null) {
								if (x.name.ToLower ().Contains ("body")) {
									x.tintColor = ((AvatarAlienInfo)m_OfficerInfo.avatarInfo).uniformCode.bodyColors [0].color;
								} else if (x.name.ToLower ().Contains ("logo")) {
									x.tintColor = ((AvatarAlienInfo)m_OfficerInfo.avatarInfo).uniformCode.bodyColors [2].color;
								} else if (x.name.ToLower ().Contains ("sleeve")) {
									x.tintColor = ((AvatarAlienInfo)m_OfficerInfo.avatarInfo).uniformCode.bodyColors [4].color;
								} else if (x.name.ToLower ().Contains ("leg")) {
									x.tintColor = ((AvatarAlienInfo)m_OfficerInfo.avatarInfo).uniformCode.legColors [0].color;
								}	
							}
						}
					}
				}
			}
			if (head != null && m_bIsVIP == false) {
				m_OTHead = head.GetComponentsInChildren<OTAnimatingSprite> (true);
			}
			
			if (leg != null && m_bIsVIP == false) {
				m_OTLeg = leg.GetComponentsInChildren<OTAnimatingSprite> (true);
				foreach (OTAnimatingSprite x in m_OTLeg) {
					// Only human officers get skin-tinted legs. Alien Legs sprites are cached but
					// keep their current tint.
					if (m_OfficerInfo.avatarInfo.GetType () == typeof(AvatarHumanInfo))
						x.tintColor = ((AvatarHumanInfo)m_OfficerInfo.avatarInfo).skinColor.color;
				}
			}
		} else {
			Transform body = null;
			Transform head = null;
			Transform leg = null;
			
			if (m_ptrGameObject != null) {
				body = m_ptrGameObject.transform.FindChild ("Body");
				head = m_ptrGameObject.transform.FindChild ("Head");
				leg = m_ptrGameObject.transform.FindChild ("Legs");
			}
			
			if (body != null) {
				m_OTBody = body.GetComponentsInChildren<OTAnimatingSprite> (true);
			}
			
			if (head != null) {
				m_OTHead = head.GetComponentsInChildren<OTAnimatingSprite> (true);
			}
			
			if (leg != null) {
				m_OTLeg = leg.GetComponentsInChildren<OTAnimatingSprite> (true);
			}
		}
		
		// Runs in all three cases, after the sprite arrays have been fetched again. It reapplies
		// the avatar's current state with the new uniform in place.
		SetState (m_eCurrentAvatarState);
	}
	
	/// <summary>
	/// Restores the most recent snapshot on the stack. It returns false when the list is null, and
	/// indexing an empty list throws here, outside the try in RestoreSpecificState.
	/// </summary>
	public bool RestoreToPreviousState ()
	{
		if (m_AvatarStateHolderList != null) {
			return RestoreSpecificState (m_AvatarStateHolderList [m_AvatarStateHolderList.Count - 1]);
		}
		return false;
	}
		
	/// <summary>
	/// Applies a saved snapshot (parent, layer, local transform, state, flags, move type, hotspot
	/// target) and then trims the stack back to below that snapshot. Exceptions are logged and turn
	/// into false, but fields applied before the failure stay applied. The branch depends on
	/// whether the snapshot belongs to this avatar's own stack.
	/// </summary>
	public bool RestoreSpecificState (EAvatarStateHolder _state)
	{
		try {
			// A snapshot missing from this stack comes from another avatar, as when
			// SetAssignedOfficerAtRank hands over the outgoing officer's state.
			if (!m_AvatarStateHolderList.Contains (_state)) {
				EAvatarStateHolder state = _state;

				m_ptrGameObject.transform.parent = state.parent;
				ChangeAvatarLayer (m_ptrGameObject.transform, state.layer);
				m_ptrGameObject.transform.localPosition = state.position;
				m_ptrGameObject.transform.localRotation = state.rotation;
				m_ptrGameObject.transform.localScale = state.scale;
				SetState (state.state);
				m_IsInChallenge = state.isInChallenge;
				m_IsActive = state.isActive;
				// _state and state are the same reference, so this honours the snapshot's own
				// active flag.
				GetAvatarGameObject ().SetActive (_state.isGameObjectActive);
				currentMoveTypeState = state.moveType;		
				m_CurrentTargetHotspot = state.currentTargetHotspot;
				m_v2RoomHotspotDestination = state.currentTargetHotspotPos;

				// Replaces this avatar's stack with a copy of the stack of whichever avatar owns
				// _state. If several avatars match, the last one wins. The copy is what lets
				// IndexOf below find _state. Without a match IndexOf returns -1, RemoveRange
				// throws, and the method returns false.
				foreach (Avatar avatar in CharacterControl.SharedInstance().m_pszAvatarList) {
					if (avatar.m_AvatarStateHolderList.Contains (_state)) {
						this.m_AvatarStateHolderList = new List<EAvatarStateHolder> (avatar.m_AvatarStateHolderList);
					}
				}
			
				// Rehoming runs only for avatars on the "Player" layer that are not in a
				// challenge. Assigned or VIP-story avatars are then forced visible and reset to
				// sorting order 0.
				if (this.m_ptrGameObject.layer == LayerMask.NameToLayer ("Player") && this.m_IsInChallenge == false) {
					if (this.m_IsAssigned || this.m_bIsVIPStoryRunning) {
						this.m_ptrGameObject.SetActive (true);
						this.m_IsInChallenge = false;
						ChangeAvatarSortingOrder (this.m_ptrGameObject.transform, 0);
					}
				
					OfficerStory story = OfficerStoryControl.SharedInstance ().m_pszOfficerStories.Find (x => x.m_officerAvatar == this);
					if (story != null) {
						// This branch resumes the story whenever the avatar is not walking. The
						// own-stack branch below checks story completion instead.
						if (story.m_DestinationRoom != null && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_WALK) {
							SetCurrentTile (story.m_DestinationRoom, true);
							this.m_ptrGameObject.transform.parent = story.m_DestinationRoom.GetRoomGameObject ().transform;
							story.ResumeStory ();
							if (story.m_LoadingIcon != null) {
								story.m_LoadingIcon.SetActive (true);
							}
							if (story.m_NotificationIcon != null) {
								story.m_NotificationIcon.SetActive (true);
							}
						}
					} else {
						// Without a story, the avatar goes back onto its occupied tile in that
						// tile's room and is marked ENTERED_ROOM.
						SetCurrentTile (this.m_ptrCurrentOccupiedTile, true);
						this.m_ptrGameObject.transform.parent = m_ptrCurrentOccupiedTile.GetRoomGameObject ().transform;
						currentMoveTypeState = EMoveType.ENTERED_ROOM;
					
						// If a target tile was set but no path is solved, the path to it is
						// requested again.
						if (this.m_ptrTargetTile != null && m_ptrPathFinder.solvedPath.Count == 0) {
							SetTargetTile (this.m_ptrTargetTile, false, true);
						}
					}
				}

				// The bottom snapshot is kept aside before trimming. For example, restoring B from
				// [A,B,C] removes B and C and leaves [A]. Restoring A empties the list, and A is
				// then put back, so the base snapshot always survives.
				EAvatarStateHolder tempState = m_AvatarStateHolderList [0];
				int index = m_AvatarStateHolderList.IndexOf (_state);
				m_AvatarStateHolderList.RemoveRange (index, m_AvatarStateHolderList.Count - index);
				if (this.m_AvatarStateHolderList.Count == 0) {
					this.m_AvatarStateHolderList.Add (tempState);
				}
				return true;
			} else {
				// Same steps as above for a snapshot already on this stack, so no foreign stack is
				// copied.
				EAvatarStateHolder state = _state;
			
				m_ptrGameObject.transform.parent = state.parent;
				ChangeAvatarLayer (m_ptrGameObject.transform, state.layer);
				m_ptrGameObject.transform.localPosition = state.position;
				m_ptrGameObject.transform.localRotation = state.rotation;
				m_ptrGameObject.transform.localScale = state.scale;
				SetState (state.state);
				m_IsInChallenge = state.isInChallenge;
				m_IsActive = state.isActive;
				GetAvatarGameObject ().SetActive (_state.isGameObjectActive);
				currentMoveTypeState = state.moveType;		
				m_CurrentTargetHotspot = state.currentTargetHotspot;
				m_v2RoomHotspotDestination = state.currentTargetHotspotPos;
			
				if (this.m_ptrGameObject.layer == LayerMask.NameToLayer ("Player") && m_IsInChallenge == false) {
					if (this.m_IsAssigned || this.m_bIsVIPStoryRunning) {
						this.m_ptrGameObject.SetActive (true);
						m_IsInChallenge = false;
						ChangeAvatarSortingOrder (m_ptrGameObject.transform, 0);
					}

					OfficerStory story = OfficerStoryControl.SharedInstance ().m_pszOfficerStories.Find (x => x.m_officerAvatar == this);
					if (story != null) {
						// The story is resumed only while it is incomplete. The avatar's walk
						// state is not checked here.
						if (!story.m_IsStoryComplete && story.m_DestinationRoom != null) {
							SetCurrentTile (story.m_DestinationRoom, true);
							this.m_ptrGameObject.transform.parent = story.m_DestinationRoom.GetRoomGameObject ().transform;
							story.ResumeStory ();
							if (story.m_LoadingIcon != null) {
								story.m_LoadingIcon.SetActive (true);
							}
							if (story.m_NotificationIcon != null) {
								story.m_NotificationIcon.SetActive (true);
							}
						}
					} else {
						SetCurrentTile (this.m_ptrCurrentOccupiedTile, true);
						// Unlike the other branch, the parent is changed only when the tile's room
						// object exists.
						if (m_ptrCurrentOccupiedTile.GetRoomGameObject () != null) {
							this.m_ptrGameObject.transform.parent = m_ptrCurrentOccupiedTile.GetRoomGameObject ().transform;
						}
						currentMoveTypeState = EMoveType.ENTERED_ROOM;
					
						if (this.m_ptrTargetTile != null && m_ptrPathFinder.solvedPath.Count == 0) {
							SetTargetTile (this.m_ptrTargetTile, false, true);
						}
					}
				}

				EAvatarStateHolder tempState = m_AvatarStateHolderList [0];
				int index = m_AvatarStateHolderList.IndexOf (_state);
				m_AvatarStateHolderList.RemoveRange (index, m_AvatarStateHolderList.Count - index);
				if (this.m_AvatarStateHolderList.Count == 0) {
					this.m_AvatarStateHolderList.Add (tempState);
				}
				return true;
			}
		} catch (Exception ex) {
			Debug.Log ("Exception in RestoreSpecificState 1 " + ex);
			return false;
		}
	}
	
	
	/// <summary>
	/// Pushes a snapshot of the avatar as it is now onto the stack. It returns false without saving
	/// if the list is null.
	/// </summary>
	public bool SaveStateToHolder ()
	{
		if (m_AvatarStateHolderList != null) {
			this.m_AvatarStateHolderList.Add (new EAvatarStateHolder (this));
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Throws if the list is null, because there is no guard here.
	/// </summary>
	public int GetStateCount ()
	{
		return m_AvatarStateHolderList.Count;
	}
	
	/// <summary>
	/// Returns the top snapshot without removing it. An empty list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public EAvatarStateHolder GetCurrentStateFromHolder ()
	{
		return m_AvatarStateHolderList [m_AvatarStateHolderList.Count - 1];
	}
	
	/// <summary>
	/// Pops the top snapshot. It skips a null list but throws on an empty one.
	/// </summary>
	public void RemoveCurrentStateFromHolder ()
	{
		if (m_AvatarStateHolderList != null) {
			m_AvatarStateHolderList.RemoveAt (m_AvatarStateHolderList.Count - 1);
		}
	}
	
	/// <summary>
	/// Returns CharacterControl's live officer list itself, so callers that change it change the
	/// roster.
	/// </summary>
	public static List<Avatar> GetAllOfficerList ()
	{
		return CharacterControl.SharedInstance ().m_pszOfficerAvatarList;
	}
	
	/// <summary>
	/// Filters officers by exact rank and skips any officer without m_OfficerInfo.
	/// </summary>
	public static List<Avatar> GetAllOfficersBasedOnRank (EOfficerRank _rank)
	{
		List<Avatar> allOfficersBasedOnRank = new List<Avatar> ();
			
		foreach (Avatar officer in Avatar.GetAllOfficerList()) {
			if (officer.m_OfficerInfo != null) {
				if (officer.m_OfficerInfo.officerClass == _rank) {
					allOfficersBasedOnRank.Add (officer);
				}
			}
		}
			
		return allOfficersBasedOnRank;
	}
	
	/// <summary>
	/// Matches by case-insensitive substring, so "AB" selects an officer whose class code is
	/// "xabc". Every officer in the list must have m_OfficerInfo and a non-null class code here.
	/// </summary>
	public static List<Avatar> GetAllOfficersBasedOnRank (string _rankCode)
	{
		List<Avatar> allOfficersBasedOnRank = new List<Avatar> ();
			
		foreach (Avatar officer in Avatar.GetAllOfficerList()) {
			if (officer.m_OfficerInfo.officerClassCode.ToLower ().Contains (_rankCode.ToLower ())) {
				allOfficersBasedOnRank.Add (officer);
			}
		}
			
		return allOfficersBasedOnRank;
	}
	
	
	/// <summary>
	/// Returns the first assigned officer of that rank, in roster order, or null if none is
	/// assigned.
	/// </summary>
	public static Avatar GetAssignedOfficerAtRank (EOfficerRank _rank)
	{
		List<Avatar> allOfficersBasedOnRank = Avatar.GetAllOfficersBasedOnRank (_rank);
		foreach (Avatar officer in allOfficersBasedOnRank) {
			if (officer.m_IsAssigned) {
				return officer;
			}
		}
		return null;
	}
	
	public bool GetIsAvatarAssigned ()
	{
		return this.m_IsAssigned;
	}
	
	/// <summary>
	/// Rebuilds the static AssignedofficersList on every call, with one entry for each rank below
	/// MAX_RANKS except commanded. A rank with nobody assigned contributes a null entry, so the
	/// count does not change with how many officers are assigned.
	/// </summary>
	public static List<Avatar> GetAllAssignedOfficers () {
		AssignedofficersList = new List<Avatar>();
		for (int i = 0; i < (int)EOfficerRank.MAX_RANKS; i++) {
			if (i != (int)EOfficerRank.commanded) {
				AssignedofficersList.Add (Avatar.GetAssignedOfficerAtRank ((EOfficerRank)i));
			}
		}
		return AssignedofficersList;
	}
	
	
	/// <summary>
	/// Returns a new list of all officers whose m_IsSick flag is set. An empty roster gives an
	/// empty list.
	/// </summary>
	public static List<Avatar> GetAllSickOfficers ()
	{
		List<Avatar> allSickOfficersList = new  List<Avatar> ();
		List<Avatar> allOfficersList = Avatar.GetAllOfficerList ();
			
		foreach (Avatar officer in allOfficersList) {
			if (officer.m_IsSick) {
				allSickOfficersList.Add (officer);
			}
		}
		return allSickOfficersList;
	}
	
	/// <summary>
	/// Same as the enum overload, but ranks are matched by class-code substring.
	/// </summary>
	public static Avatar GetAssignedOfficerAtRank (string _rankCode)
	{
		List<Avatar> allOfficersBasedOnRank = Avatar.GetAllOfficersBasedOnRank (_rankCode);
		foreach (Avatar officer in allOfficersBasedOnRank) {
			if (officer.m_IsAssigned) {
				return officer;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Swaps _officer into its rank's assigned slot. A null _officer instead unassigns and hides
	/// the current captain and saves them as reserved. Otherwise, at most one assigned officer of
	/// the same rank is retired: it is taken off quick tasks, its timer is cleared, its current
	/// placement is snapshotted and it is hidden. _officer then restores that snapshot, taking over
	/// its position, parent and layer.
	/// </summary>
	public static void SetAssignedOfficerAtRank (Avatar _officer,bool save = true)
	{
		if (_officer == null) {
			Avatar avatarObj = Avatar.GetAssignedOfficerAtRank (EOfficerRank.captain);
			if (avatarObj != null) {
				SessionManager.SharedInstance ().SaveReservedOfficer (avatarObj);
				avatarObj.m_IsAssigned = false;
				avatarObj.GetAvatarGameObject ().SetActive (false);
			}
		} else {
			List<Avatar> avatarListWithSameRank = Avatar.GetAllOfficersBasedOnRank (_officer.m_OfficerInfo.officerClass);
			foreach (Avatar avatarObj in avatarListWithSameRank) {
				if (avatarObj.m_IsAssigned) {
					EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_REMOVE_AVATAR_FROM_QUICKTASK , avatarObj);
					avatarObj.m_ptrIAvatarTimer = null;
					avatarObj.m_IsAssigned = false;
					avatarObj.SaveStateToHolder ();
					// The snapshot is pushed just before it is read back, so it is the outgoing
					// officer's state right before it is hidden.
					Avatar.EAvatarStateHolder tempAvatarState = avatarObj.GetCurrentStateFromHolder ();
					avatarObj.GetAvatarGameObject ().SetActive (false);
					if (save) {
						SessionManager.SharedInstance ().SaveReservedOfficer (avatarObj);
					}
					// The snapshot lives on the outgoing officer's stack, so RestoreSpecificState
					// takes its foreign-state branch and gives _officer a trimmed copy of that
					// stack.
					_officer.RestoreSpecificState (tempAvatarState);
					break;
				}
			}
			// Whether or not anyone was replaced, the incoming officer's pathfinding is reset to
			// start at its origin tile, which also becomes its occupied tile.
			_officer.m_ptrPathFinder.solvedPath.Clear ();
			_officer.m_ptrPathFinder.end = null;
			_officer.m_ptrPathFinder.start = _officer.m_ptrOriginTile.getTileGameObject ();
			_officer.m_ptrCurrentOccupiedTile = _officer.m_ptrOriginTile;
			_officer.m_IsAssigned = true;
			_officer.GetAvatarGameObject ().SetActive (true);
			// save set to false skips both SessionManager writes, and the assignment then exists
			// only in memory.
			if (save) {
				SessionManager.SharedInstance ().SaveAssignedOfficer (_officer);
			}
		}
	}
	
	/// <summary>
	/// Reserved means not assigned. Officers of every rank are included, in roster order.
	/// </summary>
	public static List<Avatar> GetReservedOfficersList ()
	{
		List<Avatar> ReservedOfficersList = new List<Avatar> ();
		foreach (Avatar avatarObj in Avatar.GetAllOfficerList()) {
			if (!avatarObj.m_IsAssigned) {
				ReservedOfficersList.Add (avatarObj);
			}
		}
		return ReservedOfficersList;
	}
	
	/// <summary>
	/// Returns unassigned officers whose rank matches exactly. Officers without m_OfficerInfo are
	/// already dropped by the rank filter.
	/// </summary>
	public static List<Avatar> GetReservedOfficersListAtRank (EOfficerRank _rank)
	{
		List<Avatar> reservedOfficersListAtRank = new List<Avatar> ();
		foreach (Avatar avatarObj in Avatar.GetAllOfficersBasedOnRank(_rank)) {
			if (!avatarObj.m_IsAssigned) {
				reservedOfficersListAtRank.Add (avatarObj);
			}
		}
			
		return reservedOfficersListAtRank;
	}
	
	/// <summary>
	/// Returns unassigned officers whose class code contains the given code, with the same
	/// substring rules as GetAllOfficersBasedOnRank.
	/// </summary>
	public static List<Avatar> GetReservedOfficersListAtRank (string _rankCode)
	{
		List<Avatar> reservedOfficersListAtRank = new List<Avatar> ();
		foreach (Avatar avatarObj in Avatar.GetAllOfficersBasedOnRank(_rankCode)) {
			if (!avatarObj.m_IsAssigned) {
				reservedOfficersListAtRank.Add (avatarObj);
			}
		}
			
		return reservedOfficersListAtRank;
	}

	/// <summary>
	/// Searches the crew avatar list in order and returns the first avatar with this unique id, or
	/// null if none has it.
	/// </summary>
	public static Avatar GetCrewByUniqueId(int _uniqueId)
	{
		for (int i=0; i<CharacterControl.SharedInstance().m_pszCrewAvatarList.Count; i++)
		{
			if (CharacterControl.SharedInstance().m_pszCrewAvatarList[i].GetCrewUniqueId() == _uniqueId)
				return CharacterControl.SharedInstance().m_pszCrewAvatarList[i];
		}
		
		return null;
	}
}
