/*
 * Drives an avatar's sprite animation whenever its state changes. SetState stores the new state
 * and calls OnStateChange, which takes one of three rendering paths. The first is a single sprite
 * whose framesets are named by state codes; it is used for VIP avatars, for non-humanoid avatars
 * in category oc100, and for officers whose avatar is in category oc100. The second is arrays of
 * head and body sprites with framesets named by readable animation names. The third is a Head and
 * Body child pair whose frameset names come from the AvatarHeadAnimation and AvatarBodyAnimation
 * code tables. GetStringCodeFromState supplies the codes for the first and third paths.
 */
using UnityEngine;

public partial class Avatar : IEventListener
{
	/// <summary>
	/// Applies the visuals for the new state. It reads both the state parameter and
	/// m_eCurrentAvatarState; SetState stores the state first, so the two agree. The path is picked
	/// by category and uniform: VIP and non-humanoid oc100 avatars use one sprite, other oc100
	/// avatars with a uniformCode use the head and body children, and everything else uses the
	/// layered head and body arrays. Category oc100 requires m_AvatarInfo to be an AvatarAlienInfo,
	/// because it is cast; a VIP avatar skips that cast through short-circuiting.
	/// </summary>
	private void OnStateChange(E_AVATAR_STATES state)
	{
		// Every call first resumes the timer and activates the avatar; states that must stay idle
		// undo this further down with ClearTimer and SetActive(false).
		ResumeTimer();
		SetActive(true);
		if (m_bIsVIP || (m_AvatarInfo.categoryCode == "oc100" && !((AvatarAlienInfo)m_AvatarInfo).isHumanoid) || (m_OfficerInfo != null && m_OfficerInfo.avatarInfo != null && m_OfficerInfo.avatarInfo.categoryCode == "oc100"))
		{
			// Returns without a sprite container, after the timer and active flag have already
			// been turned back on above.
			if (!(m_OTContainer != null))
			{
				return;
			}
			if (state == E_AVATAR_STATES.STATE_INACTIVE)
			{
				ClearTimer();
				SetActive(false);
			}
			// The animated sprite is always the first child of the avatar object.
			GameObject spriteObject = m_ptrGameObject.transform.GetChild(0).gameObject;
			// Adds a renderer the first time it is needed, with the "transparent" material and the
			// container's texture, so later calls reuse it.
			if (spriteObject.GetComponent<MeshRenderer>() == null)
			{
				spriteObject.AddComponent<MeshRenderer>();
				spriteObject.GetComponent<MeshRenderer>().material = OT.GetMaterial("transparent") as Material;
				spriteObject.GetComponent<MeshRenderer>().material.mainTexture = m_OTContainer.texture;
			}
			// Resets playback speed, because the inactive case below freezes the sprite by setting
			// its speed to 0.
			spriteObject.GetComponent<OTAnimatingSprite>().speed = 1f;
			string stateCode = GetStringCodeFromState(m_eCurrentAvatarState);
			if (stateCode != string.Empty && m_OTContainer != null)
			{
				// Frameset names are container name, state code and "_0"; for example, container
				// "X" in STATE_SIT gives "X_o651_0".
				string framesetName = m_OTContainer.name + "_" + stateCode + "_0";
				if (spriteObject.GetComponent<OTAnimatingSprite>().animation.GetFrameset(framesetName) == null)
				{
					// Missing framesets fall back in steps. Code o829 tries o855 next, and o855
					// tries o829; any other code goes straight to o637. If the second choice is
					// also missing, o637 is used.
					framesetName = ((!(stateCode == "o829")) ? ((!(stateCode == "o855")) ? (m_OTContainer.name + "_o637_0") : (m_OTContainer.name + "_o829_0")) : (m_OTContainer.name + "_o855_0"));
					if (spriteObject.GetComponent<OTAnimatingSprite>().animation.GetFrameset(framesetName) == null)
					{
						framesetName = m_OTContainer.name + "_o637_0";
					}
				}
				// Looping states play continuously. The seven listed states are either one-shot
				// animations or are handled by the fade code below.
				if (m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FADE_IN && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FADE_OUT && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_STAND_AND_FIRE_PHASER && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_GET_UP_GROUND && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALL_DOWN)
				{
					spriteObject.GetComponent<OTAnimatingSprite>().PlayLoop(framesetName);
				}
				else if (m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FADE_IN && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FADE_OUT && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_BEAM_ANIM)
				{
					if (m_eCurrentAvatarState == E_AVATAR_STATES.STATE_STAND_AND_FIRE_PHASER || m_eCurrentAvatarState == E_AVATAR_STATES.STATE_GET_UP_GROUND || m_eCurrentAvatarState == E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE || m_eCurrentAvatarState == E_AVATAR_STATES.STATE_FALL_DOWN)
					{
						spriteObject.GetComponent<OTAnimatingSprite>().PlayOnce(framesetName);
					}
					else if (spriteObject.GetComponent<OTAnimatingSprite>().animation.GetFrameset(framesetName) != null)
					{
						spriteObject.GetComponent<OTAnimatingSprite>().PlayOnce(framesetName);
						spriteObject.GetComponent<OTAnimatingSprite>().ShowFrame(spriteObject.GetComponent<OTAnimatingSprite>().animation.GetFrameset(framesetName).frameCount - 1);
					}
					else
					{
						framesetName = m_OTContainer.name + "_o637_0";
						spriteObject.GetComponent<OTAnimatingSprite>().PlayOnce(framesetName);
					}
				}
				// Requires m_OfficerInfo.avatarInfo to be an AvatarAlienInfo whenever an officer
				// is set. The officer with code o2064 is drawn 15 units lower; all others are
				// re-centred, which clears an offset left from an earlier call.
				if (m_OfficerInfo != null && ((AvatarAlienInfo)m_OfficerInfo.avatarInfo).code == "o2064")
				{
					spriteObject.GetComponent<OTAnimatingSprite>().position = new Vector3(0f, -15f);
					spriteObject.transform.localPosition = new Vector3(0f, -15f, 1f);
				}
				else
				{
					spriteObject.GetComponent<OTAnimatingSprite>().position = Vector2.zero;
					spriteObject.transform.localPosition = Vector3.zero;
				}
				// These cases run after the animation choice above and override it. Inactive
				// freezes the sprite on frame 0. The fades restart o637 and set the starting
				// alpha: 1 for fading out and 0 for fading in or beaming.
				switch (state)
				{
				case E_AVATAR_STATES.STATE_INACTIVE:
					spriteObject.GetComponent<OTAnimatingSprite>().ShowFrame(0);
					spriteObject.GetComponent<OTAnimatingSprite>().speed = 0f;
					break;
				case E_AVATAR_STATES.STATE_FADE_OUT:
					spriteObject.GetComponent<OTAnimatingSprite>().PlayOnce(m_OTContainer.name + "_o637_0");
					m_bFadeOut = true;
					spriteObject.GetComponent<OTAnimatingSprite>().alpha = 1f;
					PlayBeamAnimationForVIP();
					break;
				case E_AVATAR_STATES.STATE_FADE_IN:
				case E_AVATAR_STATES.STATE_BEAM_ANIM:
					spriteObject.GetComponent<OTAnimatingSprite>().PlayOnce(m_OTContainer.name + "_o637_0");
					m_bFadeIn = true;
					spriteObject.GetComponent<OTAnimatingSprite>().alpha = 0f;
					PlayBeamAnimationForVIP();
					break;
				}
				// Called once, after all frameset, position and alpha changes for this call are
				// made.
				spriteObject.GetComponent<OTAnimatingSprite>().ForceUpdate();
			}
		}
		else
		{
			// This layered path is used when the avatar is not in category oc100, or is oc100
			// without a uniform code.
			if (!(m_AvatarInfo.categoryCode == "oc100") || ((AvatarAlienInfo)m_AvatarInfo).uniformCode == null)
			{
				string animationName = string.Empty;
				// Body sprite 2 carries the walk speed, so m_OTBody needs at least three entries.
				// The speed is reset to 1 here and raised to 4 only for walking outside a
				// challenge.
				m_OTBody[2].speed = 1f;
				// Maps each state to a frameset name. States left unmapped, which include FADE_IN,
				// FADE_OUT and BEAM_ANIM, keep an empty name and return below without touching the
				// sprites.
				switch (state)
				{
				case E_AVATAR_STATES.STATE_TALK:
					animationName = "talk";
					break;
				// Going inactive restores full opacity on every head and body sprite, stops the
				// timer and then shows "stand".
				case E_AVATAR_STATES.STATE_INACTIVE:
					{
						OTAnimatingSprite[] sprites = m_OTHead;
						foreach (OTAnimatingSprite sprite in sprites)
						{
							sprite.alpha = 1f;
						}
						sprites = m_OTBody;
						foreach (OTAnimatingSprite sprite in sprites)
						{
							sprite.alpha = 1f;
						}
						ClearTimer();
						SetActive(false);
						animationName = "stand";
						break;
					}
				// With no state set, the avatar stands inside a challenge and walks at 4x speed
				// outside one.
				case E_AVATAR_STATES.NONE:
					if (m_IsInChallenge)
					{
						animationName = "stand";
					}
					else
					{
						m_OTBody[2].speed = 4f;
						animationName = "walk";
					}
					break;
				case E_AVATAR_STATES.STATE_SHAKE_FIST:
					animationName = "shake fist";
					break;
				case E_AVATAR_STATES.STATE_WALK:
					if (!m_IsInChallenge)
					{
						m_OTBody[2].speed = 4f;
					}
					animationName = "walk";
					break;
				case E_AVATAR_STATES.STATE_KNEEL_AND_FIRE_PHASER:
					animationName = "kneel and fire phaser";
					break;
				case E_AVATAR_STATES.STATE_KNEEL_AND_USE_TOOL:
					animationName = "kneel and use tool";
					break;
				case E_AVATAR_STATES.STATE_THROW_GRENADE:
					animationName = "throw grenade";
					break;
				case E_AVATAR_STATES.STATE_EXTENDED_GESTURES:
					animationName = "extended gestures";
					break;
				case E_AVATAR_STATES.STATE_STAND_AND_GESTURE:
					animationName = "stand and gesture";
					break;
				case E_AVATAR_STATES.STATE_STAND_AND_USE_CONSOLE:
					animationName = "stand and use console";
					break;
				case E_AVATAR_STATES.STATE_STAND_AND_SCRATCH_HEAD:
					animationName = "body stand and scratch head";
					break;
				case E_AVATAR_STATES.STATE_STAND_AND_SCAN_WITH_TRICORDER:
					animationName = "scan with tricorder";
					break;
				case E_AVATAR_STATES.STATE_STAND_WITH_ARMS_CROSSED:
					animationName = "stand with arm crossed";
					break;
				case E_AVATAR_STATES.STATE_STAND_AND_FIRE_PHASER:
					animationName = "stand and fire phaser";
					break;
				case E_AVATAR_STATES.STATE_STAND_AND_HEAD_TURN:
				case E_AVATAR_STATES.STATE_STAND_AND_TURN_HEAD:
					animationName = "stand and turn head";
					break;
				case E_AVATAR_STATES.STATE_STAND_AND_USE_WALL_MOUNTED_CONSOLE:
					animationName = "stand use wall mntd consl";
					break;
				case E_AVATAR_STATES.STATE_STAND_AND_RAISE_ARM:
					animationName = "stand and raise arm";
					break;
				case E_AVATAR_STATES.STATE_STAND_WITH_HANDS_ON_HIPS:
					animationName = "stand with hands on hips";
					break;
				case E_AVATAR_STATES.STATE_STAND_FACING_AWAY:
					animationName = "stand facing away";
					break;
				case E_AVATAR_STATES.STATE_SIT:
					animationName = "sit";
					break;
				case E_AVATAR_STATES.STATE_SIT_AND_MAKE_COMMAND_GESTURE:
					animationName = "sit and command gesture";
					break;
				case E_AVATAR_STATES.STATE_SIT_AND_USE_CONSOLE:
					animationName = "sit and use console";
					break;
				case E_AVATAR_STATES.STATE_SIT_AND_POUND_TABLE:
					animationName = "sit and pound table";
					break;
				case E_AVATAR_STATES.STATE_SIT_WITH_ARMS_CROSSED:
					animationName = "sit with arm crossed";
					break;
				case E_AVATAR_STATES.STATE_SIT_AND_HEAD_TURN:
				case E_AVATAR_STATES.STATE_SIT_AND_TURN_HEAD:
					animationName = "sit and turn head";
					break;
				case E_AVATAR_STATES.STATE_SIT_AND_RAISE_ARM:
					animationName = "sit and raise arm";
					break;
				case E_AVATAR_STATES.STATE_SIDE_SIT:
					animationName = "side sit";
					break;
				case E_AVATAR_STATES.STATE_SIDE_SIT_RIGHT_COMMAND:
					animationName = "side sit right command";
					break;
				case E_AVATAR_STATES.STATE_SIDE_SIT_LEFT_COMMAND:
					animationName = "side sit left command";
					break;
				case E_AVATAR_STATES.STATE_SIDE_SIT_USE_CONSOLE:
					animationName = "side sit use console";
					break;
				case E_AVATAR_STATES.STATE_SIDE_SIT_TURN_HEAD:
					animationName = "side sit turn head";
					break;
				case E_AVATAR_STATES.STATE_SIDE_SIT_GESTURE:
					animationName = "side sit gesture";
					break;
				case E_AVATAR_STATES.STATE_SIDE_SIT_TURNED_TALK:
					animationName = "side sit turn talk";
					break;
				case E_AVATAR_STATES.STATE_ACTIVITY_FROM_BEHIND:
					animationName = "activity from behind";
					break;
				case E_AVATAR_STATES.STATE_THROW_HANDS_UP_IN_A_EUREKA_MOMENT:
					animationName = "eureka";
					break;
				// Fading out starts from full opacity and runs the beam animation. No name is set,
				// so the method returns before playing any frameset.
				case E_AVATAR_STATES.STATE_FADE_OUT:
				{
					OTAnimatingSprite[] sprites = m_OTHead;
					foreach (OTAnimatingSprite sprite in sprites)
					{
						sprite.alpha = 1f;
					}
					sprites = m_OTBody;
					foreach (OTAnimatingSprite sprite in sprites)
					{
						sprite.alpha = 1f;
					}
					SetActive(false);
					ClearTimer();
					PlayBeamAnimation();
					m_bFadeOut = true;
					break;
				}
				// Beaming in starts every part at alpha 0 and sets m_bFadeIn; as with fade out, no
				// frameset is played.
				case E_AVATAR_STATES.STATE_BEAM_ANIM:
				{
					OTAnimatingSprite[] sprites = m_OTHead;
					foreach (OTAnimatingSprite sprite in sprites)
					{
						sprite.alpha = 0f;
					}
					sprites = m_OTBody;
					foreach (OTAnimatingSprite sprite in sprites)
					{
						sprite.alpha = 0f;
					}
					PlayBeamAnimation();
					m_bFadeIn = true;
					break;
				}
				case E_AVATAR_STATES.STATE_FALL_DOWN:
					animationName = "fall down";
					break;
				case E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE:
					animationName = "fall down";
					ClearTimer();
					SetActive(false);
					// Negating the x scale mirrors the avatar. Each call toggles it, so entering
					// this state twice restores the original facing.
					m_ptrGameObject.transform.localScale = new Vector3(0f - m_ptrGameObject.transform.localScale.x, m_ptrGameObject.transform.localScale.y, m_ptrGameObject.transform.localScale.z);
					break;
				case E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE:
					animationName = "fall down";
					ClearTimer();
					SetActive(false);
					break;
				case E_AVATAR_STATES.STATE_DISINTEGRATE_ONE:
					animationName = "talk";
					break;
				case E_AVATAR_STATES.STATE_DISINTEGRATE_TWO:
					animationName = "talk";
					break;
				case E_AVATAR_STATES.STATE_SICK_OR_DYING_BED:
					// Raises the avatar by 13 units for the bed pose. The shift is added on each
					// call, so repeated calls keep moving it up.
					m_ptrGameObject.transform.localPosition = new Vector3(m_ptrGameObject.transform.localPosition.x, m_ptrGameObject.transform.localPosition.y + 13f, m_ptrGameObject.transform.localPosition.z);
					animationName = "sick or dying";
					ClearTimer();
					SetActive(false);
					break;
				case E_AVATAR_STATES.STATE_SICK_OR_DYING_GROUND:
					animationName = "sick or dying";
					break;
				case E_AVATAR_STATES.STATE_GET_UP_GROUND:
					animationName = "get up";
					break;
				case E_AVATAR_STATES.STATE_GET_UP_BED:
					m_ptrGameObject.transform.localPosition = new Vector3(m_ptrGameObject.transform.localPosition.x, m_ptrGameObject.transform.localPosition.y + 13f, m_ptrGameObject.transform.localPosition.z);
					animationName = "get up";
					break;
				case E_AVATAR_STATES.STATE_ANGRY_POSE:
					animationName = "angry pose";
					break;
				case E_AVATAR_STATES.STATE_EMERGE_FROM_GROUND:
					animationName = "get up";
					break;
				}
				// An empty name means the state needs no frameset here.
				if (!(animationName != string.Empty))
				{
					return;
				}
				for (int headIndex = 0; headIndex < m_OTHead.Length; headIndex++)
				{
					OTAnimatingSprite headSprite = m_OTHead[headIndex];
					// A head sprite without an animation borrows one from the sprite at the same
					// index on another avatar. Officers borrow from the first other officer of the
					// same gender; individual avatars borrow from the first crew avatar. The
					// officer branch wins even when it finds no match.
					if (m_OfficerInfo != null && headSprite.animation == null)
					{
						Avatar sameGenderOfficer = CharacterControl.SharedInstance().m_pszOfficerAvatarList.Find((Avatar x) => x != this && x.m_eAvatarGender == m_eAvatarGender);
						if (sameGenderOfficer != null)
						{
							headSprite.animation = sameGenderOfficer.m_OTHead[headIndex].animation;
						}
					}
					else if (m_eAvatarRole == EAvatarRole.INDIVIDUAL_AVATAR && headSprite.animation == null)
					{
						Avatar firstCrewAvatar = CharacterControl.SharedInstance().m_pszCrewAvatarList[0];
						if (firstCrewAvatar != null)
						{
							headSprite.animation = firstCrewAvatar.m_OTHead[headIndex].animation;
						}
					}
					// Most states loop. Falling plays once. STATE_FALLEN_DOWN_IN_CHALLENGE plays
					// once and then skips to the last "fall down" frame to hold the fallen pose.
					if (headSprite.animation != null && headSprite.animation.GetFrameset(animationName) != null)
					{
						if (m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALL_DOWN && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE)
						{
							headSprite.PlayLoop(animationName);
						}
						else if (m_eCurrentAvatarState == E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE || m_eCurrentAvatarState == E_AVATAR_STATES.STATE_FALL_DOWN)
						{
							headSprite.PlayOnce(animationName);
						}
						else
						{
							headSprite.PlayOnce(animationName);
							headSprite.ShowFrame(headSprite.animation.GetFrameset("fall down").frameCount - 1);
						}
					}
					else if (headSprite.animation != null)
					{
						if (animationName.Contains("sit"))
						{
							headSprite.PlayLoop("sit");
						}
						else
						{
							headSprite.PlayLoop("stand");
						}
					}
					headSprite.ForceUpdate();
					// Only head sprites get a material assigned on demand here; the body loop has
					// no such step.
					if (headSprite.GetComponent<MeshRenderer>().material == null)
					{
						headSprite.GetComponent<MeshRenderer>().material = OT.GetMaterial("transparent") as Material;
						headSprite.material.mainTexture = m_OTContainer.texture;
					}
				}
				// The body parts follow the same borrowing and selection rules as the heads. The
				// difference is that their fallback "sit" or "stand" plays once rather than
				// looping.
				for (int bodyIndex = 0; bodyIndex < m_OTBody.Length; bodyIndex++)
				{
					OTAnimatingSprite bodySprite = m_OTBody[bodyIndex];
					if (m_OfficerInfo != null && bodySprite.animation == null)
					{
						Avatar sameGenderOfficer = CharacterControl.SharedInstance().m_pszOfficerAvatarList.Find((Avatar x) => x != this && x.m_eAvatarGender == m_eAvatarGender);
						if (sameGenderOfficer != null)
						{
							bodySprite.animation = sameGenderOfficer.m_OTBody[bodyIndex].animation;
						}
					}
					else if (m_eAvatarRole == EAvatarRole.INDIVIDUAL_AVATAR && bodySprite.animation == null)
					{
						Avatar firstCrewAvatar = CharacterControl.SharedInstance().m_pszCrewAvatarList[0];
						if (firstCrewAvatar != null)
						{
							bodySprite.animation = firstCrewAvatar.m_OTBody[bodyIndex].animation;
						}
					}
					if (bodySprite.animation != null && bodySprite.animation.GetFrameset(animationName) != null)
					{
						if (m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALL_DOWN && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE)
						{
							bodySprite.PlayLoop(animationName);
						}
						else if (m_eCurrentAvatarState == E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE || m_eCurrentAvatarState == E_AVATAR_STATES.STATE_FALL_DOWN)
						{
							bodySprite.PlayOnce(animationName);
						}
						else
						{
							bodySprite.PlayOnce(animationName);
							bodySprite.ShowFrame(bodySprite.animation.GetFrameset("fall down").frameCount - 1);
						}
					}
					else if (bodySprite.animation != null)
					{
						if (animationName.Contains("sit"))
						{
							bodySprite.PlayOnce("sit");
						}
						else
						{
							bodySprite.PlayOnce("stand");
						}
					}
					bodySprite.ForceUpdate();
				}
				return;
			}
			// The uniform path needs both the Head and Body children and both containers; if any
			// is missing, nothing is played.
			if (m_ptrGameObject.transform.FindChild("Head") == null || m_OTContainer == null || m_ptrGameObject.transform.FindChild("Body") == null || m_OTContainerBody == null)
			{
				return;
			}
			// Each part's first child gets the "transparent" material and its own container's
			// texture the first time it has none.
			if (m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<MeshRenderer>().material.mainTexture == null)
			{
				m_ptrGameObject.transform.FindChild("Head").GetChild(0).gameObject.GetComponent<MeshRenderer>().material = OT.GetMaterial("transparent") as Material;
				m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = m_OTContainer.texture;
			}
			if (m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<MeshRenderer>().material.mainTexture == null)
			{
				m_ptrGameObject.transform.FindChild("Body").GetChild(0).gameObject.GetComponent<MeshRenderer>().material = OT.GetMaterial("transparent") as Material;
				m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = m_OTContainerBody.texture;
			}
			// States with no code, such as STATE_TALK, return here and play nothing on this path.
			string uniformStateCode = GetStringCodeFromState(m_eCurrentAvatarState);
			if (!(uniformStateCode != string.Empty))
			{
				return;
			}
			string headAnimationName = string.Empty;
			// Looks the state code up in the head table. The name is container name, the mapped
			// code and "_0_0". If that frameset is missing, the mapping for the NONE state's code
			// is used, which is o637 in a challenge and o135 otherwise.
			if (AvatarHeadAnimation.SharedInstance().animationCodes.ContainsKey(uniformStateCode))
			{
				headAnimationName = m_OTContainer.name + "_" + AvatarHeadAnimation.SharedInstance().animationCodes[uniformStateCode] + "_0_0";
				if (m_OTAnimation.GetFrameset(headAnimationName) == null)
				{
					headAnimationName = m_OTContainer.name + "_" + AvatarHeadAnimation.SharedInstance().animationCodes[GetStringCodeFromState(E_AVATAR_STATES.NONE)] + "_0_0";
				}
			}
			else if (m_eCurrentAvatarState.ToString().Contains("STAND") || m_OTAnimation.GetFrameset(headAnimationName) == null)
			{
				headAnimationName = m_OTContainer.name + "_" + AvatarHeadAnimation.SharedInstance().animationCodes[GetStringCodeFromState(E_AVATAR_STATES.NONE)] + "_0_0";
			}
			string bodyAnimationName = string.Empty;
			if (AvatarBodyAnimation.SharedInstance().animationCodes.ContainsKey(uniformStateCode))
			{
				bodyAnimationName = m_OTContainerBody.name + "_" + AvatarBodyAnimation.SharedInstance().animationCodes[uniformStateCode] + "_0_0";
				// A missing body frameset sends both body and head to the NONE mapping, keeping
				// the two parts on the same animation.
				if (m_OTAnimationBody.GetFrameset(bodyAnimationName) == null)
				{
					bodyAnimationName = m_OTContainerBody.name + "_" + AvatarBodyAnimation.SharedInstance().animationCodes[GetStringCodeFromState(E_AVATAR_STATES.NONE)] + "_0_0";
					headAnimationName = m_OTContainer.name + "_" + AvatarHeadAnimation.SharedInstance().animationCodes[GetStringCodeFromState(E_AVATAR_STATES.NONE)] + "_0_0";
				}
			}
			else if (m_eCurrentAvatarState.ToString().Contains("STAND") || m_OTAnimationBody.GetFrameset(bodyAnimationName) == null)
			{
				bodyAnimationName = m_OTContainerBody.name + "_" + AvatarBodyAnimation.SharedInstance().animationCodes[GetStringCodeFromState(E_AVATAR_STATES.NONE)] + "_0_0";
			}
			// Fall states mirror the avatar by negating the x scale (toggled on each call) and
			// play once. STATE_FALLEN_DOWN_IN_CHALLENGE plays once and then shows each part's last
			// frame.
			if (m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE && m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALL_DOWN)
			{
				m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTAnimatingSprite>()
					.Play(headAnimationName);
				m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<OTAnimatingSprite>()
					.Play(bodyAnimationName);
			}
			else if (m_eCurrentAvatarState == E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE || m_eCurrentAvatarState == E_AVATAR_STATES.STATE_FALL_DOWN)
			{
				m_ptrGameObject.transform.localScale = new Vector3(0f - m_ptrGameObject.transform.localScale.x, m_ptrGameObject.transform.localScale.y, m_ptrGameObject.transform.localScale.z);
				m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTAnimatingSprite>()
					.PlayOnce(headAnimationName);
				m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<OTAnimatingSprite>()
					.PlayOnce(bodyAnimationName);
			}
			else
			{
				OTAnimatingSprite headPart = m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTAnimatingSprite>();
				OTAnimatingSprite bodyPart = m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<OTAnimatingSprite>();
				headPart.PlayOnce(headAnimationName);
				bodyPart.PlayOnce(bodyAnimationName);
				headPart.ShowFrame(headPart.animation.GetFrameset(headAnimationName).frameCount - 1);
				bodyPart.ShowFrame(bodyPart.animation.GetFrameset(bodyAnimationName).frameCount - 1);
			}
		}
	}

	/// <summary>
	/// The public entry for state changes. It stores the state before calling OnStateChange, which
	/// reads the stored field as well as its argument.
	/// </summary>
	public void SetState(E_AVATAR_STATES state)
	{
		m_eCurrentAvatarState = state;
		OnStateChange(m_eCurrentAvatarState);
	}

	/// <summary>
	/// Maps a state to its animation code, used directly in frameset names on the single-sprite
	/// path and as a key into the head and body tables on the uniform path. NONE depends on
	/// m_IsInChallenge: o637 in a challenge and o135 otherwise. Some states share a code: all three
	/// fades give o644 and all three fall states give o650. STAND_AND_HEAD_TURN and
	/// STAND_AND_TURN_HEAD get different codes even though the layered path gives them one name.
	/// Unlisted states such as STATE_TALK return an empty string, which callers treat as nothing to
	/// play.
	/// </summary>
	public string GetStringCodeFromState(E_AVATAR_STATES state)
	{
		switch (state)
		{
		case E_AVATAR_STATES.STATE_SHAKE_FIST:
			return "o133";
		case E_AVATAR_STATES.STATE_EXTENDED_GESTURES:
		case E_AVATAR_STATES.STATE_STAND_AND_GESTURE:
			return "o134";
		case E_AVATAR_STATES.NONE:
			if (m_IsInChallenge)
			{
				return "o637";
			}
			return "o135";
		case E_AVATAR_STATES.STATE_INACTIVE:
			return "o637";
		case E_AVATAR_STATES.STATE_WALK:
			return "o135";
		case E_AVATAR_STATES.STATE_STAND_AND_USE_CONSOLE:
			return "o638";
		case E_AVATAR_STATES.STATE_KNEEL_AND_FIRE_PHASER:
			return "o639";
		case E_AVATAR_STATES.STATE_KNEEL_AND_USE_TOOL:
			return "o640";
		case E_AVATAR_STATES.STATE_STAND_AND_SCRATCH_HEAD:
			return "o641";
		case E_AVATAR_STATES.STATE_THROW_GRENADE:
			return "o642";
		case E_AVATAR_STATES.STATE_FADE_IN:
		case E_AVATAR_STATES.STATE_BEAM_ANIM:
		case E_AVATAR_STATES.STATE_FADE_OUT:
			return "o644";
		case E_AVATAR_STATES.STATE_SIT_AND_MAKE_COMMAND_GESTURE:
			return "o646";
		case E_AVATAR_STATES.STATE_SIT_AND_USE_CONSOLE:
			return "o647";
		case E_AVATAR_STATES.STATE_STAND_AND_SCAN_WITH_TRICORDER:
			return "o648";
		case E_AVATAR_STATES.STATE_STAND_WITH_ARMS_CROSSED:
			return "o649";
		case E_AVATAR_STATES.STATE_FALL_DOWN:
		case E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE:
		case E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE:
			return "o650";
		case E_AVATAR_STATES.STATE_SIT:
			return "o651";
		case E_AVATAR_STATES.STATE_SIT_AND_POUND_TABLE:
			return "o652";
		case E_AVATAR_STATES.STATE_SIT_WITH_ARMS_CROSSED:
			return "o653";
		case E_AVATAR_STATES.STATE_STAND_AND_FIRE_PHASER:
			return "o654";
		case E_AVATAR_STATES.STATE_THROW_HANDS_UP_IN_A_EUREKA_MOMENT:
			return "o656";
		case E_AVATAR_STATES.STATE_SIT_AND_HEAD_TURN:
			return "o831";
		case E_AVATAR_STATES.STATE_STAND_AND_HEAD_TURN:
			return "o833";
		case E_AVATAR_STATES.STATE_SIDE_SIT:
			return "o862";
		case E_AVATAR_STATES.STATE_SIDE_SIT_RIGHT_COMMAND:
			return "o863";
		case E_AVATAR_STATES.STATE_SIDE_SIT_USE_CONSOLE:
			return "o864";
		case E_AVATAR_STATES.STATE_SIDE_SIT_TURN_HEAD:
			return "o866";
		case E_AVATAR_STATES.STATE_SIDE_SIT_GESTURE:
			return "o867";
		case E_AVATAR_STATES.STATE_ACTIVITY_FROM_BEHIND:
			return "o835";
		case E_AVATAR_STATES.STATE_SIT_AND_TURN_HEAD:
			return "o1284";
		case E_AVATAR_STATES.STATE_STAND_AND_USE_WALL_MOUNTED_CONSOLE:
			return "o1285";
		case E_AVATAR_STATES.STATE_STAND_AND_TURN_HEAD:
			return "o1286";
		case E_AVATAR_STATES.STATE_SIDE_SIT_LEFT_COMMAND:
			return "o1348";
		case E_AVATAR_STATES.STATE_SIDE_SIT_TURNED_TALK:
			return "o865";
		case E_AVATAR_STATES.STATE_DISINTEGRATE_ONE:
			return "o827";
		case E_AVATAR_STATES.STATE_DISINTEGRATE_TWO:
			return "o828";
		case E_AVATAR_STATES.STATE_SICK_OR_DYING_BED:
			return "o829";
		case E_AVATAR_STATES.STATE_SIT_AND_RAISE_ARM:
			return "o832";
		case E_AVATAR_STATES.STATE_STAND_AND_RAISE_ARM:
			return "o834";
		case E_AVATAR_STATES.STATE_SICK_OR_DYING_GROUND:
			return "o855";
		case E_AVATAR_STATES.STATE_GET_UP_GROUND:
			return "o857";
		case E_AVATAR_STATES.STATE_GET_UP_BED:
			return "o858";
		case E_AVATAR_STATES.STATE_STAND_WITH_HANDS_ON_HIPS:
			return "o837";
		case E_AVATAR_STATES.STATE_STAND_FACING_AWAY:
			return "o851";
		case E_AVATAR_STATES.STATE_ANGRY_POSE:
			return "o1510";
		case E_AVATAR_STATES.STATE_EMERGE_FROM_GROUND:
			return "o1626";
		default:
			return string.Empty;
		}
	}
}
