/*
 * Builds one game avatar from the entity hashtables in MainDriver.g_hashEntityGroups. It picks a
 * prefab and, where needed, a sprite atlas container and an animation, then places the avatar on
 * the map and registers it. A switch on the role does the per-role work: officers merge purchased
 * stats from the session and load a head atlas, or a single-body atlas for non-human VIP officers.
 * Crew members get tinted hair and skin, individual avatars pick a prefab by isCrew, and aliens
 * build framesets by slicing their atlas at frames named "_0". After the switch, the start tile
 * decides placement: officers go to their class's room with a per-rank z depth, and everyone else
 * goes to the start tile at z -15. The constructor then updates the character lists and session,
 * creates the state holder list, and registers for events, in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Avatar : IEventListener
{
	/// <summary>
	/// Facing direction; starts at 1.
	/// </summary>
	private int m_currentDirection = 1;
	/// <summary>
	/// Movement speed; starts at 72.5.
	/// </summary>
	private float m_currentSpeed = 72.5f;
	/// <summary>
	/// Starts as ENTERED_ROOM, and both placement branches of the constructor set it to
	/// ENTERED_ROOM again.
	/// </summary>
	private EMoveType currentMoveTypeState = EMoveType.ENTERED_ROOM;
	public bool m_bCanMoveInChallenge = true;

	/// <summary>
	/// Starts empty for every avatar.
	/// </summary>
	private List<QuickTasksInfo> m_pszUsedQuickTaskList = new List<QuickTasksInfo>();
	
	/// <summary>
	/// The constructor for all game avatars
	/// </summary>
	/// <param name="startTile"> Starting tile of any given avatar</param>
	/// <param name="avatarRole"> Officer, Crew, Vip or any individual avatar</param>
	/// <param name="entityCode"> Code from the entity table from the game database</param>
	/// <param name="addToList"> If this avatar should be added to CharacterControl officer/Crew lists</param>
	/// <param name="crewDetails"> A seperate details argument for crew members inc. colors and gender</param>
	public Avatar (Tile startTile = null, EAvatarRole avatarRole = EAvatarRole.OFFICER, string entityCode = "default" , bool addToList = true, SessionCrewPositionCodeInfo crewDetails = null)
	{
		// The HUD "officersDressCode" value is the default generation for every role; officers may
		// replace it below with their own generation.
		string szGeneration = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString();
		
		m_generation = null;
		
		// If group "oc89" or its "entities" table is missing, this cast chain throws. A dress code
		// that is not in the table only yields null, which is passed to Generation.
		Hashtable generationHashTable = ((Hashtable)((Hashtable)(MainDriver.g_hashEntityGroups["oc89"]))["entities"])[szGeneration] as Hashtable;
		m_generation = new Generation(generationHashTable);
		
		switch(avatarRole)
		{
		case EAvatarRole.OFFICER:
			{
				// Officers never carry a crew id.
				m_CrewUniqueId = -1;
				
				Hashtable officerBaseEntityHashTable = MainDriver.g_hashEntityGroups["oc110"] as Hashtable;
				
				// "default" is swapped for a fixed officer code. An unknown code leaves
				// m_hashAvatarData null, and the ContainsKey call below then throws.
				m_hashAvatarData = ((Hashtable)officerBaseEntityHashTable["entities"])[(entityCode == "default" ? "o1829" : entityCode)] as Hashtable;
				string specialGeneartion = null;
				if(m_hashAvatarData.ContainsKey("officerGeneration"))
				{
					specialGeneartion = m_hashAvatarData["officerGeneration"].ToString();
				}
				
				// The officer's own generation replaces the HUD one only when it is present and
				// differs as a string; an equal value keeps the Generation already built.
				if(specialGeneartion != null && specialGeneartion.CompareTo(szGeneration) != 0)
				{
					m_generation = null;
					
					Hashtable tempGenerationHashTable = ((Hashtable)((Hashtable)(MainDriver.g_hashEntityGroups["oc89"]))["entities"])[specialGeneartion] as Hashtable;
					m_generation = new Generation(tempGenerationHashTable);
				}
				
				Hashtable hashTable = SessionManager.SharedInstance().GetOfficerDetailsSession();
				Hashtable tableOfPurchasedOfficerCodes = hashTable["PurchasedOfiicerCodes"] as Hashtable;
				// The purchase record is looked up with entityCode as passed, so a "default"
				// request searches under "default" rather than the substituted code. A missing
				// record skips the merge below.
				Hashtable thisOfficerDetails = tableOfPurchasedOfficerCodes[entityCode] as Hashtable;
				if(thisOfficerDetails != null)
				{
					string szCombat = thisOfficerDetails["Combat"].ToString();
					string szDiplomacy = thisOfficerDetails["Diplomacy"].ToString();
					string szEngineering = thisOfficerDetails["Engineering"].ToString();
					string szScience = thisOfficerDetails["Science"].ToString();
					// Fallbacks used when the purchase record lacks the optional process, training
					// or location keys.
					string szcurrentProcessTime = "0";
					int currentProcessType = 0;
					string officerTrainingCode = "0";
					string officerLocationPointKey = "0";
					
					if(thisOfficerDetails.ContainsKey("OfficerCurrentProcessTime"))
					{
						szcurrentProcessTime = thisOfficerDetails["OfficerCurrentProcessTime"].ToString();
					}
					
					if(thisOfficerDetails.ContainsKey("OfficerCurrentProcessType"))
					{
						// int.Parse throws FormatException if the stored process type is not an
						// integer.
						currentProcessType = int.Parse(thisOfficerDetails["OfficerCurrentProcessType"].ToString());
					}
					
					if (thisOfficerDetails.ContainsKey("trainingCode"))
					{
						officerTrainingCode = thisOfficerDetails["trainingCode"].ToString();
					}
					
					if (thisOfficerDetails.ContainsKey("OfficerLocatonPointKey"))
					{
						officerLocationPointKey = thisOfficerDetails["OfficerLocatonPointKey"].ToString();
					}
					
					// m_hashAvatarData is the same Hashtable object held in the entity group, so
					// these writes also change what later lookups of this officer code read.
					m_hashAvatarData["Combat"] = szCombat;
					m_hashAvatarData["Diplomacy"] = szDiplomacy;
					m_hashAvatarData["Engineering"] = szEngineering;
					m_hashAvatarData["Science"] = szScience;
					m_hashAvatarData["OfficerCurrentProcessTime"] = szcurrentProcessTime;
					// Stored as an int, while the other merged values are stored as strings.
					m_hashAvatarData["OfficerCurrentProcessType"] = currentProcessType;
					m_hashAvatarData["trainingCode"] = officerTrainingCode;
					m_hashAvatarData["OfficerLocatonPointKey"] = officerLocationPointKey;
				}
				
				// OfficerInfo is built from the merged table, so purchased stats override the
				// entity defaults. m_AvatarInfo and m_OfficerInfo then point to the same object.
				m_AvatarInfo = new OfficerInfo(m_hashAvatarData);
				m_OfficerInfo = m_AvatarInfo as OfficerInfo;
				m_CrewInfo = null;
				m_eAvatarGender = m_OfficerInfo.gender;
				
				// This is an exact type comparison: any other avatarInfo type, including a
				// subclass, takes the VIP branch, which casts it to AvatarAlienInfo.
				if(m_OfficerInfo.avatarInfo.GetType() == typeof(AvatarHumanInfo))
				{
					// Human officers use the gendered officer prefab, whose "Head" child is then
					// given a per-officer atlas.
					m_ptrGameObject = (m_eAvatarGender == EAvatarGender.MALE) ? Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/OfficerMale1") : Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/OfficerFemale1");
					
					// OT runtime creation is switched on for the container and animation built
					// here and switched off again at the end of the container block.
					OT.RuntimeCreationMode(true);
					// The head atlas prefab path is the avatar code plus "_prefab" under
					// Avatars/AvatarContainers.
					GameObject otContainer = Utility.instantiateGameObjectFormBundle(null, "Avatars/AvatarContainers/" + ((AvatarHumanInfo)m_OfficerInfo.avatarInfo).code + "_prefab");
					GameObject containerHolder = null;
					
					if(otContainer != null)
					{
						containerHolder = otContainer;
						m_OTContainer = containerHolder.GetComponent<OTSpriteAtlasCocos2D>();
					}
					else
					{
						// No atlas prefab was found; the flag is raised and the head sprite is
						// left without a container here.
						loadFromBundle = true;
					}
					
					if(containerHolder != null)
					{
						containerHolder.transform.parent = GameObject.Find("OT/Containers").transform;
						
						// Only the first OTAnimatingSprite under "Head" is given the atlas.
						OTAnimatingSprite headSprite = m_ptrGameObject.transform.FindChild("Head").GetComponentInChildren<OTAnimatingSprite>();
						headSprite.spriteContainer = m_OTContainer;
						
						// The animation is built only when the atlas reports ready; otherwise the
						// head has a container but no animation from this constructor.
						if(m_OTContainer.isReady)
						{
							// Each officer gets its own clone of the shared "officer_head"
							// animation, renamed to the avatar code so OT can find it by name.
							GameObject otAnimation = UnityEngine.Object.Instantiate(GameObject.Find("OT/Animations/officer_head")) as GameObject;
							otAnimation.transform.parent = GameObject.Find("OT/Animations").transform;
							m_OTAnimation = otAnimation.GetComponent<OTAnimation>();
							m_OTAnimation.name = ((AvatarHumanInfo)m_OfficerInfo.avatarInfo).code;
							
							for(int i = 0; i < m_OTAnimation.framesets.Length; ++i)
							{
								OTAnimationFrameset aFrameSet = m_OTAnimation.framesets[i];
								aFrameSet.container = m_OTContainer;
								for(int j = 0; j < aFrameSet.frameNames.Length; ++j)
								{
									// Each frame name's prefix up to the first underscore is
									// replaced with the avatar code. For example, with code "x9",
									// "abc_idle_0" becomes "x9_idle_0". Replace changes every
									// occurrence of the prefix, so "ab_ab_0" would become
									// "x9_x9_0".
									string originalFrameName = aFrameSet.frameNames[j];
									string dressCodeName = originalFrameName.Split('_')[0];
									string newFrameName = originalFrameName.Replace(dressCodeName, ((AvatarHumanInfo)m_OfficerInfo.avatarInfo).code);
									aFrameSet.frameNames[j] = newFrameName;
								}
							}
							
							headSprite.animation = m_OTAnimation;
							// A MeshRenderer is added if missing, so the transparent material and
							// the atlas texture can be assigned.
							if(headSprite.GetComponent<MeshRenderer>() == null)
							{
								headSprite.gameObject.AddComponent<MeshRenderer>();
							}
							headSprite.GetComponent<MeshRenderer>().material = OT.GetMaterial("transparent");
							headSprite.GetComponent<MeshRenderer>().material.mainTexture = m_OTContainer.texture;
							
							// The atlas data file is released once its texture is on the material;
							// the frame names above were already rewritten from it.
							Resources.UnloadAsset(m_OTContainer.atlasDataFile);
						}
						
						OT.RuntimeCreationMode(false);
					}
				}
				else
				{
					// A non-human officer is flagged as VIP and built as a single animated "Body"
					// sprite instead of a prefab.
					this.SetVIP(true);
					m_ptrGameObject = new GameObject(((AvatarAlienInfo)m_OfficerInfo.avatarInfo).label);
					
					try
					{
						GameObject body = new GameObject("Body");
						body.transform.parent = m_ptrGameObject.transform;
						
						body.transform.localPosition = Vector3.zero;
						// Scale starts at zero and becomes non-zero only when the atlas is ready
						// below, so without a ready atlas the body is not visible.
						body.transform.localScale = Vector3.zero;
						//HACK to fix weird room
						if(((AvatarAlienInfo)m_OfficerInfo.avatarInfo).code == "o2064")
						{
							// This one officer code gets its body shifted down by 10 units.
							body.transform.localPosition = new Vector3(0, -10.0f, 0);
							
						}
						body.AddComponent<OTAnimatingSprite>();
						
						body.GetComponent<OTAnimatingSprite>().depth = 1;
						
						AvatarAlienInfo checknil = m_OfficerInfo.avatarInfo as AvatarAlienInfo;
						
						
						// An atlas already registered with OT under the avatar code is reused
						// rather than loaded again.
						m_OTContainer = OT.ContainerByName((checknil).code) as OTSpriteAtlasCocos2D;
						string vipcode = string.Empty;
						if(m_OTContainer == null)
						{
							GameObject otContainer = null;
							
							// VIP atlases come from Resources, not the bundle. The avatar-info
							// code is tried first, then the officer code, both as a registered OT
							// container and as a "_prefab" resource.
							GameObject containerHolder = Resources.Load<GameObject>("Avatars/VIPContainers/" + ((AvatarAlienInfo)m_OfficerInfo.avatarInfo).code + "_prefab");
							if(containerHolder != null)
							{
								vipcode = ((AvatarAlienInfo)m_OfficerInfo.avatarInfo).code;
								otContainer = UnityEngine.Object.Instantiate(containerHolder) as GameObject;
								m_OTContainer = otContainer.GetComponent<OTSpriteAtlasCocos2D>();
							}
							else
							{
								// vipcode records which code produced the atlas; it names the new
								// container and selects the "_animation" resource below.
								vipcode = m_OfficerInfo.code;
								m_OTContainer = OT.ContainerByName((m_OfficerInfo.code)) as OTSpriteAtlasCocos2D;
								if(m_OTContainer == null)
								{
									containerHolder = Resources.Load<GameObject>("Avatars/VIPContainers/" + m_OfficerInfo.code + "_prefab");
									
									if(containerHolder != null)
									{
										otContainer = UnityEngine.Object.Instantiate(containerHolder) as GameObject;
										m_OTContainer = otContainer.GetComponent<OTSpriteAtlasCocos2D>();
									}
									else
									{
										loadFromBundle = true;
									}
								}
							}
							// Only a freshly instantiated container is parented under
							// OT/Containers and renamed; one found by name keeps its name.
							if(otContainer != null)
							{
								otContainer.transform.parent = GameObject.Find("OT/Containers").transform;
								m_OTContainer.name = vipcode;
							}
						}
						
						if(m_OTContainer != null && m_OTContainer.isReady)
						{
							// An existing animation is looked up by the avatar-info code, while a
							// new one is loaded and named with vipcode.
							m_OTAnimation = OT.AnimationByName(checknil.code);
							
							if(m_OTAnimation == null)
							{
								GameObject containerHolder = Resources.Load<GameObject>("Avatars/VIPContainers/" + vipcode + "_animation");   
								
								GameObject otAnimation = UnityEngine.Object.Instantiate(containerHolder) as GameObject;
								m_OTAnimation = otAnimation.GetComponent<OTAnimation>();
								otAnimation.transform.parent = GameObject.Find("OT/Animations").transform;
								
								m_OTAnimation.name = vipcode;
								
								for(int i = 0; i < m_OTAnimation.framesets.Length; ++i)
								{
									// Every frameset of the loaded animation is pointed at this
									// avatar's atlas; the animation then plays at 4 frames per
									// second.
									m_OTAnimation.framesets[i].container = m_OTContainer;
								}
								m_OTAnimation.fps = 4.0f;
							}
							
							body.GetComponent<OTAnimatingSprite>().spriteContainer = m_OTContainer;
							body.GetComponent<OTAnimatingSprite>().animation = m_OTAnimation;
							
							// A trigger collider of 30 by 40 by 1 lets the avatar be hit by
							// raycasts without physical collisions.
							BoxCollider boxCollider = m_ptrGameObject.AddComponent<BoxCollider>();
							boxCollider.isTrigger = true;
							
							m_ptrGameObject.GetComponent<BoxCollider>().size = new Vector3(30.0f, 40.0f, 1.0f);
							
							SetState(E_AVATAR_STATES.NONE);
							
							body.GetComponent<OTAnimatingSprite>().ForceUpdate();
							
							// Sprite size and scale both come from the atlas frame named container
							// name + "_o637_0", divided by 2.5. For example, a 100 by 150 frame
							// gives 40 by 60. If that frame is missing, vipBodyFrame is null and
							// the catch below handles it.
							OTContainer.Frame vipBodyFrame = m_OTContainer.FrameByName(m_OTContainer.name + "_o637_0");
							body.GetComponent<OTAnimatingSprite>().size = new Vector2( vipBodyFrame.size.x / 2.5f,  vipBodyFrame.size.y / 2.5f);
							
							body.transform.localScale = new Vector3( vipBodyFrame.size.x / 2.5f, vipBodyFrame.size.y / 2.5f,1.0f);
						}
					}
					catch(System.Exception e)
					{
						Debug.Log("Cannot initialize avatar");
					}
				}
				
				// Every officer path, human or VIP, reads its quick task time from the master
				// value "OfficerNeedTime"; int.Parse throws on non-numeric text.
				quickTaskNeedTime = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["OfficerNeedTime"].ToString());
			}
			break;
		case EAvatarRole.CREW:
			{
				// get all character data
				Hashtable crewEntityHashTable = MainDriver.g_hashEntityGroups["oc24"] as Hashtable;
				
				
				// "default" is swapped for a fixed crew code.
				m_hashAvatarData = ((Hashtable)crewEntityHashTable["entities"])[(entityCode == "default" ? "o22" : entityCode)] as Hashtable;
				
				// set our crew info to this data 
				m_AvatarInfo = new CrewInfo(m_hashAvatarData);
				// m_AvatarInfo and m_CrewInfo point to the same CrewInfo.
				m_CrewInfo = m_AvatarInfo as CrewInfo;
				m_OfficerInfo = null;

				if(crewDetails == null)
				{
					// Range(0,100) returns 0 to 99, so values 0 to 49 give MALE, a 50 in 100
					// chance.
					m_eAvatarGender = (UnityEngine.Random.Range(0,100) < 50) ? EAvatarGender.MALE : EAvatarGender.FEMALE;
					m_ptrGameObject = (m_eAvatarGender == EAvatarGender.MALE) ? Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/CrewMale") : Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/CrewFemale"); 
					
					Transform head = m_ptrGameObject.transform.FindChild("Head");
					
					
					//Gather a random color from the hashtable and set all parts of the head to that color
					m_HeadColor = new STColor(HashTableRetrieval.GetHashTableFromStringCode("oc55-" + hairColors[UnityEngine.Random.Range(0, hairColors.Length)]));
					m_BodyColor = new STColor(HashTableRetrieval.GetHashTableFromStringCode("oc55-" + headColors[UnityEngine.Random.Range(0, headColors.Length)]));
					
					for(int i = 0; i < head.childCount; ++i)
					{
						Transform child = head.GetChild(i);
						// The tests use Contains and are not exclusive, so a child whose name
						// matches several words is tinted by each in turn, and the last match
						// wins.
						if(child.name.Contains("hair"))
						{
							child.GetComponent<OTAnimatingSprite>().tintColor = m_HeadColor.color;
						}
						if(child.name.Contains("head"))
						{
							child.GetComponent<OTAnimatingSprite>().tintColor = m_BodyColor.color;
						}
						if(child.name.Contains("nose") || child.name.Contains("mouth"))
						{
							// Nose and mouth use the skin color at half brightness with alpha
							// unchanged. For example, (0.8, 0.6, 0.4) becomes (0.4, 0.3, 0.2).
							Color nosemouthcolor = m_BodyColor.color;
							nosemouthcolor.r /= 2;
							nosemouthcolor.g /= 2;
							nosemouthcolor.b /= 2;
							
							child.GetComponent<OTAnimatingSprite>().tintColor = nosemouthcolor;
						}
					}
					
					Transform body = m_ptrGameObject.transform.FindChild("Body");
					for(int i = 0; i < body.childCount; ++i)
					{
						Transform child = body.GetChild(i);
						if(child.name.Contains("hand"))
						{
							child.GetComponent<OTAnimatingSprite>().tintColor = m_BodyColor.color;
						}
						if(child.name.Contains("leg"))
						{
							child.GetComponent<OTAnimatingSprite>().tintColor = m_BodyColor.color;
						}
					}
				}
				else
				{
					//set gender
					m_eAvatarGender = (crewDetails.gender == "Male") ? EAvatarGender.MALE : EAvatarGender.FEMALE;
					m_ptrGameObject = (m_eAvatarGender == EAvatarGender.MALE) ? Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/CrewMale") : Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/CrewFemale"); 
					
					//Get and set head
					Transform head = m_ptrGameObject.transform.FindChild("Head");
					
					// Saved details must hold at least three head colors: index 2 is the hair
					// color and index 0 the skin color. A value that does not start with "oc" is
					// replaced by a random pick, as for new crew.
					if(crewDetails.headColors[2].StartsWith("oc"))
					{
						m_HeadColor = new STColor(HashTableRetrieval.GetHashTableFromStringCode(crewDetails.headColors[2]));
					}
					else
					{
						m_HeadColor = new STColor(HashTableRetrieval.GetHashTableFromStringCode("oc55-" + hairColors[UnityEngine.Random.Range(0, hairColors.Length)]));
					}
					
					if(crewDetails.headColors[0].StartsWith("oc"))
					{
						m_BodyColor = new STColor(HashTableRetrieval.GetHashTableFromStringCode(crewDetails.headColors[0]));
					}
					else
					{
						m_BodyColor = new STColor(HashTableRetrieval.GetHashTableFromStringCode("oc55-" + headColors[UnityEngine.Random.Range(0, headColors.Length)]));
					}
					
					for(int i = 0; i < head.childCount; ++i)
					{
						Transform child = head.GetChild(i);
						if(child.name.Contains("hair"))
						{
							child.GetComponent<OTAnimatingSprite>().tintColor = m_HeadColor.color;
						}
						if(child.name.Contains("head"))
						{
							child.GetComponent<OTAnimatingSprite>().tintColor = m_BodyColor.color;
						}
						if(child.name.Contains("nose") || child.name.Contains("mouth"))
						{
							Color nosemouthcolor = m_BodyColor.color;
							nosemouthcolor.r /= 2;
							nosemouthcolor.g /= 2;
							nosemouthcolor.b /= 2;
							
							child.GetComponent<OTAnimatingSprite>().tintColor = nosemouthcolor;
						}
					}
					
					//Get and set body
					Transform body = m_ptrGameObject.transform.FindChild("Body");
					for(int i = 0; i < body.childCount; ++i)
					{
						Transform child = body.GetChild(i);
						if(child.name.Contains("hand"))
						{
							child.GetComponent<OTAnimatingSprite>().tintColor = m_BodyColor.color;
						}
						if(child.name.Contains("leg"))
						{
							child.GetComponent<OTAnimatingSprite>().tintColor = m_BodyColor.color;
						}
					}
				}
				
				//add the avatar to the charater controls crew lists
				
				CharacterControl.SharedInstance().m_pszCrewAvatarList.Add(this);
				CharacterControl.SharedInstance().m_pszFreeCrewAvatarList.Add(this);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_ADDED);
				
				// Crew read their quick task time from "CrewNeedTime" instead of the officer
				// value.
				quickTaskNeedTime = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["CrewNeedTime"].ToString());
			}
			break;
		// The VIP role builds no data, info or game object here.
		case EAvatarRole.VIP:
			break;
		case EAvatarRole.INDIVIDUAL_AVATAR:
			{
				// get all character data
				Hashtable individualAvatarEntityHashTable = MainDriver.g_hashEntityGroups["oc90"] as Hashtable;
				
				
				// "default" maps to the code "o" for individual avatars.
				m_hashAvatarData = ((Hashtable)individualAvatarEntityHashTable["entities"])[(entityCode == "default" ? "o" : entityCode)] as Hashtable;
				
				// set our crew info to this data 
				m_AvatarInfo = new AvatarHumanInfo(m_hashAvatarData);
				m_CrewInfo = null;
				m_OfficerInfo = null;
				m_eAvatarGender = ((AvatarHumanInfo)m_AvatarInfo).gender;
				
				// since its individual we can create its object based of the gender and if its a crew or not
				if(((AvatarHumanInfo)m_AvatarInfo).isCrew)
				{
					m_ptrGameObject = (m_eAvatarGender == EAvatarGender.MALE) ? Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/CrewMale") : Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/CrewFemale");
				}
				else
				{
					m_ptrGameObject = (m_eAvatarGender == EAvatarGender.MALE) ? Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/OfficerMale1") : Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/OfficerFemale1");
				}
			}
			break;
		case EAvatarRole.ALIEN:
			{
				// Aliens created while a challenge is running are put in challenge mode.
				if(ChallengeControl.SharedInstance().GetCurrentChallenge() != null)
				{
					this.SetIsAvatarInChallengeMode(true);
				}
				
				// get all character data
				Hashtable alienAvatarEntityHashTable = MainDriver.g_hashEntityGroups["oc100"] as Hashtable;
				
				// There is no "default" substitution for aliens; entityCode must name an entry in
				// the alien group.
				m_hashAvatarData = ((Hashtable)alienAvatarEntityHashTable["entities"])[entityCode] as Hashtable;
				
				// set our crew info to this data 
				m_AvatarInfo = new AvatarAlienInfo(m_hashAvatarData);
				m_CrewInfo = null;
				m_OfficerInfo = null;
				m_eAvatarGender = EAvatarGender.NONE;
				
				// since its alien we can create its object. We first need to check if it is a player or an alien
				if(((AvatarAlienInfo)m_AvatarInfo).isHumanoid)
				{
					m_ptrGameObject = Utility.instantiateGameObjectFormBundle(
						null,
						"Avatars/Prefabs/Alien");
					
					AvatarAlienInfo playerInfo = m_AvatarInfo as AvatarAlienInfo;
					if(playerInfo.uniformCode != null)
					{
						m_OTContainerBody = OT.ContainerByName((playerInfo.uniformCode.code)) as OTSpriteAtlasCocos2D;
						
						if(m_OTContainerBody == null)
						{
							GameObject otBodyContainer = null;
							// This one uniform code is rewritten to another before loading. The
							// write goes into playerInfo.uniformCode, so every later use,
							// including the container and animation names, sees the new code.
							if(playerInfo.uniformCode.code == "o1359")
							{
								playerInfo.uniformCode.code = "o1358";
							}
							
							GameObject containerHolder = Utility.instantiateGameObjectFormBundle(null, "Avatars/AliensContainers/" + playerInfo.uniformCode.code + "_prefab");
							
							if(containerHolder != null)
							{
								otBodyContainer = containerHolder;
							
								m_OTContainerBody = otBodyContainer.GetComponent<OTSpriteAtlasCocos2D>();
								otBodyContainer.transform.parent = GameObject.Find("OT/Containers").transform;
								m_OTContainerBody.name = playerInfo.uniformCode.code;
							}
							else
							{
								loadFromBundle = true;
							}
						}
						
						if(m_OTContainerBody != null)
						{
							if(m_OTContainerBody.isReady)
							{
								m_OTAnimationBody = OT.AnimationByName(playerInfo.uniformCode.code);
								
								if(m_OTAnimationBody == null)
								{
									GameObject animationObject = new GameObject();
									m_OTAnimationBody = animationObject.AddComponent<OTAnimation>();
									animationObject.transform.parent = GameObject.Find("OT/Animations").transform;
									
									m_OTAnimationBody.name = playerInfo.uniformCode.code;
									
									//Determine how mnay frames there are and create an OTAnimationFrameSet array of that size
									List<int> framseIndices = new List<int>();
									// Each frame whose name ends in "_0" starts a frameset that
									// runs until the frame before the next start, and the last one
									// runs to the final frame. For example, 10 frames with "_0" at
									// 0, 4 and 7 give framesets 0–3, 4–6 and 7–9. Frames before
									// the first "_0" belong to no frameset, and with no "_0" frame
									// the array is empty.
									for(int i = 0; i < m_OTContainerBody.frameCount; ++i)
									{
										if(m_OTContainerBody.GetFrame(i).name.EndsWith("_0"))
										{
											framseIndices.Add(i);
										}
									}
									
									m_OTAnimationBody.framesets = new OTAnimationFrameset[framseIndices.Count];
									for(int i = 0; i < m_OTAnimationBody.framesets.Length; ++i)
									{
										OTAnimationFrameset anim = new OTAnimationFrameset();
										
										anim.container = m_OTContainerBody;
										anim.name = m_OTContainerBody.GetFrame(framseIndices[i]).name;
										anim.startFrame = framseIndices[i];//Slicing sheet differently made this assignment necessary
										anim.endFrame = (i + 1 == m_OTAnimationBody.framesets.Length) ?  m_OTContainerBody.frameCount - 1 : framseIndices[i + 1] - 1;
										
										m_OTAnimationBody.framesets[i] = anim;
									}
									
									m_OTAnimationBody.fps = 4.0f;
								}
							}
						}
						// The head atlas defaults to the avatar code.
						string playerOTContainerName = this.m_AvatarInfo.code;
						
						if(((AvatarAlienInfo)m_AvatarInfo).headCode.Trim().Length > 0)
						{
							// A non-blank headCode overrides the avatar code with the part after
							// its first '-'; "a-b" gives "b" and "a-b-c" also gives "b". A
							// headCode with no '-' makes index 1 throw.
							playerOTContainerName = ((AvatarAlienInfo)m_AvatarInfo).headCode.Split('-')[1];
						}
						m_OTContainer = OT.ContainerByName(playerOTContainerName) as OTSpriteAtlasCocos2D;
						if(m_OTContainer == null)
						{
							GameObject otContainer = null;
							GameObject containerHolder = Utility.instantiateGameObjectFormBundle(null, "Avatars/AliensContainers/" + playerOTContainerName + "_prefab");
							
							if(containerHolder != null)
							{
								otContainer = containerHolder;
						
								// As with the body, a new head container is parented under
								// OT/Containers and renamed so ContainerByName finds it for later
								// avatars.
								m_OTContainer = otContainer.GetComponent<OTSpriteAtlasCocos2D>() as OTSpriteAtlasCocos2D;
								otContainer.transform.parent = GameObject.Find("OT/Containers").transform;
								m_OTContainer.name = playerOTContainerName;
							}
							else
							{
								loadFromBundle = true;
							}
						}
						
						if(m_OTContainer != null)
						{
							if(m_OTContainer.isReady)
							{
								m_OTAnimation = OT.AnimationByName(playerOTContainerName);
								
								if(m_OTAnimation == null)
								{
									GameObject otAnimation = new GameObject();
									m_OTAnimation = otAnimation.AddComponent<OTAnimation>();
									otAnimation.transform.parent = GameObject.Find("OT/Animations").transform;
									
									m_OTAnimation.name = playerOTContainerName;
									
									//Determine how mnay frames there are and create an OTAnimationFrameSet array of that size
									List<int> framseIndices = new List<int>();
									for(int i = 0; i < m_OTContainer.frameCount; ++i)
									{
										if(m_OTContainer.GetFrame(i).name.EndsWith("_0"))
										{
											framseIndices.Add(i);
										}
									}
									
									m_OTAnimation.framesets = new OTAnimationFrameset[framseIndices.Count];
									for(int i = 0; i < m_OTAnimation.framesets.Length; ++i)
									{
										OTAnimationFrameset anim = new OTAnimationFrameset();
										
										anim.container = m_OTContainer;
										anim.name = m_OTContainer.GetFrame(framseIndices[i]).name ;
										anim.startFrame = framseIndices[i];//Slicing sheet differently made this assignment necessary
										anim.endFrame = (i + 1 == m_OTAnimation.framesets.Length) ?  m_OTContainer.frameCount - 1 : framseIndices[i + 1] - 1;
										
										m_OTAnimation.framesets[i] = anim;
									}
									
									m_OTAnimation.fps = 4.0f;
								}
							}
						}
						
						((OTAnimatingSprite)m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTAnimatingSprite>()).spriteContainer = m_OTContainer;
						m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTAnimatingSprite>().animation = m_OTAnimation;
						m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<OTAnimatingSprite>().spriteContainer = m_OTContainerBody;
						m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<OTAnimatingSprite>().animation = m_OTAnimationBody;
						
						// Both sprites are stopped, so no animation plays until a state starts
						// one.
						m_ptrGameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTAnimatingSprite>().Stop();
						m_ptrGameObject.transform.FindChild("Body").GetChild(0).GetComponent<OTAnimatingSprite>().Stop();
					}
					else
					{
						// A humanoid with no uniform code falls back to the male officer prefab
						// and loads no atlas.
						m_ptrGameObject = Utility.instantiateGameObjectFormBundle(null, "Avatars/Prefabs/OfficerMale1");
					}
				}
				else
				{
					m_ptrGameObject = new GameObject(((AvatarAlienInfo)m_AvatarInfo).label);
					GameObject body = new GameObject("Body");
					body.transform.parent = m_ptrGameObject.transform;
					body.transform.localPosition = Vector3.zero;
					// Unlike the VIP body, this body starts at unit scale.
					body.transform.localScale = Vector3.one;
					body.AddComponent<OTAnimatingSprite>();
					AvatarAlienInfo checknil = m_AvatarInfo as AvatarAlienInfo;
					m_OTContainer = OT.ContainerByName((checknil).code) as OTSpriteAtlasCocos2D;
					
					if(m_OTContainer == null)
					{
						GameObject otContainer = null;
						// Alien containers are tried first, then the VIP containers folder with
						// the same code.
						GameObject containerHolder = Resources.Load<GameObject>("Avatars/AliensContainers/" + ((AvatarAlienInfo)m_AvatarInfo).code + "_prefab");
						
						if(containerHolder != null)
						{
							otContainer = UnityEngine.Object.Instantiate( containerHolder) as GameObject;
							m_OTContainer = otContainer.GetComponent<OTSpriteAtlasCocos2D>();
						}
						else
						{
							//Probably VIP
							if((checknil).code == "o2110") // has naming conflict with VIP AVATAR
							{
								((AvatarAlienInfo)m_AvatarInfo).code = "o2122";
							}
							
							containerHolder = Resources.Load<GameObject>("Avatars/VIPContainers/" + ((AvatarAlienInfo)m_AvatarInfo).code + "_prefab");
							
							if(containerHolder != null)
							{
								otContainer = UnityEngine.Object.Instantiate( containerHolder) as GameObject;
								m_OTContainer = otContainer.GetComponent<OTSpriteAtlasCocos2D>();
							}
							else
							{
								loadFromBundle = true;
								
							}
						}
						
						if(m_OTContainer != null)
						{	
							// Reached only when a container was just instantiated, so otContainer
							// is set here.
							otContainer.transform.parent = GameObject.Find("OT/Containers").transform;
							
							m_OTContainer.name = isDefaultAlien ? "o1410" :((AvatarAlienInfo)m_AvatarInfo).code;
						}
					}
					
					if(m_OTContainer != null)
					{
						if(m_OTContainer.isReady)
						{
							// The animation is looked up by the current code, which includes the
							// rewrite above.
							m_OTAnimation = OT.AnimationByName((checknil).code);
							
							if(m_OTAnimation == null)
							{
								GameObject otAnimation = new GameObject();
								m_OTAnimation = otAnimation.AddComponent<OTAnimation>();
								otAnimation.transform.parent = GameObject.Find("OT/Animations").transform;
								
								m_OTAnimation.name = ((AvatarAlienInfo)m_AvatarInfo).code;
								
								//Determine how mnay frames there are and create an OTAnimationFrameSet array of that size
								List<int> framseIndices = new List<int>();
								for(int i = 0; i < m_OTContainer.frameCount; ++i)
								{
									if(m_OTContainer.GetFrame(i).name.EndsWith("_0"))
									{
										framseIndices.Add(i);
									}
								}
								m_OTAnimation.framesets = new OTAnimationFrameset[framseIndices.Count];
								
								for(int i = 0; i < m_OTAnimation.framesets.Length; ++i)
								{
									OTAnimationFrameset anim = new OTAnimationFrameset();
									
									anim.container = m_OTContainer;
									anim.name = m_OTContainer.GetFrame(framseIndices[i]).name;
									anim.startFrame = framseIndices[i];//Slicing sheet differently made this assignment necessary
									anim.endFrame = (i + 1 == m_OTAnimation.framesets.Length) ?  m_OTContainer.frameCount - 1 : framseIndices[i + 1] - 1;
									
									// Framesets whose first frame name contains "o654" play
									// forward then backward.
									if(anim.name.Contains("o654"))
									{
										anim.pingPong = true;
									}
									
									// Built with the same "_0" slicing as the humanoid head and
									// body.
									m_OTAnimation.framesets[i] = anim;
								}
								
								m_OTAnimation.fps = 4.0f;
								
							}
							
							body.GetComponent<OTAnimatingSprite>().spriteContainer = m_OTContainer;
							body.GetComponent<OTAnimatingSprite>().animation = m_OTAnimation;
							
							BoxCollider boxCollider = m_ptrGameObject.AddComponent<BoxCollider>();
							boxCollider.isTrigger = true;
							
							m_ptrGameObject.GetComponent<BoxCollider>().size = new Vector3(30.0f, 40.0f, 1.0f);
							
							SetState(E_AVATAR_STATES.NONE);
							
							body.GetComponent<OTAnimatingSprite>().ForceUpdate();
							
							OTAnimatingSprite bodySprite = body.GetComponent<OTAnimatingSprite>();
							// Sprite size and scale are the current frame's size divided by 2.5.
							// For example, a 50 by 75 frame gives 20 by 30.
							bodySprite.size = new Vector2( bodySprite.CurrentFrame().size.x / 2.5f, bodySprite.CurrentFrame().size.y / 2.5f);
							body.transform.localScale = new Vector3( bodySprite.CurrentFrame().size.x / 2.5f, bodySprite.CurrentFrame().size.y / 2.5f, 1.0f);
						}
					}
				}
				break;
			}
		}
		if(m_eAvatarRole == EAvatarRole.OFFICER || (int)m_eAvatarRole == 0)
		{
			SetUniformColor();
		}

		// The role field is only set here, after all the per-role building above.
		m_eAvatarRole = avatarRole;
		m_IsInChallenge = false;
		
		// With a start tile the avatar is marked active and gets a PathFinder. Officers are then
		// placed in their class room, and all other roles on the start tile itself.
		if(startTile != null)
		{
			m_IsActive = true;
			m_ptrPathFinder = m_ptrGameObject.AddComponent<PathFinder>();
			m_ptrPathFinder.Init();
			m_ptrGameObject.SetActive(true);
			
			if(m_eAvatarRole == EAvatarRole.OFFICER)
			{
				// Officers ignore startTile's position and go to the room that OfficerRoomHotSpots
				// assigns to their class. Nothing is placed if the tile array is empty, the room
				// is neither type, or its lowest point maps to -1.
				if(Map.m_pszTileArray.Count > 0)
				{
					if(OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].room.GetType() == typeof(StaticRoomInfo))
					{
						StaticRoomInfo sRoomInfo = (StaticRoomInfo)OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].room;
						
						int tileIndex = Map.getIndexfromRowandColumn(sRoomInfo.lowestPoint.row,sRoomInfo.lowestPoint.col);
						if(tileIndex != -1)
						{
							m_ptrOriginTile = Map.m_pszTileArray[tileIndex];
							m_ptrCurrentOccupiedTile = m_ptrOriginTile;
							SetCurrentTile(m_ptrOriginTile,true);
							m_OriginTileUniqueIdentifier=0;
							
							// Random.Range with ints excludes the maximum, so any hotspot can be
							// picked. The list needs at least one entry, or index 0 throws.
							int y = UnityEngine.Random.Range(0,OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].roomHotSpots.Count);
							
							m_CurrentTargetHotspot = OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].roomHotSpots[y];
							
							// The officer stands at the chosen hotspot's position, converted
							// through the origin tile.
							m_v2RoomHotspotDestination = m_ptrOriginTile.getHotSpotToTilePosition(m_CurrentTargetHotspot);
							
							// Each rank gets its own depth, from -120 for captain up to -85 for
							// medical in steps of 5. Any other rank keeps the current m_zDepth.
							switch(m_OfficerInfo.officerClass)
							{
							case EOfficerRank.captain:
								m_zDepth = -120.0f;
								break;
							case EOfficerRank.firstofficer:
								m_zDepth = -115.0f;
								break;
							case EOfficerRank.helmsman:
								m_zDepth = -110.0f;			
								break;
							case EOfficerRank.security:
								m_zDepth = -105.0f;			
								break;
							case EOfficerRank.engineer:
								m_zDepth = -100.0f;				
								break;
							case EOfficerRank.comm:
								m_zDepth = -95.0f;							
								break;
							case EOfficerRank.counselor:
								m_zDepth = -90.0f;
								break;
							case EOfficerRank.medical:
								m_zDepth = -85.0f;	
								break;
							default:
								break;
							}
							
							Vector3 v3 = m_v2RoomHotspotDestination;
							v3.z = m_zDepth;
							
							m_ptrGameObject.transform.position = v3;
							
							SetState(E_AVATAR_STATES.NONE);
						}
					}
					else if(OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].room.GetType() == typeof(MedicalRoomInfo))
					{
						MedicalRoomInfo sRoomInfo = (MedicalRoomInfo)OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].room;
						
						int tileIndex = Map.getIndexfromRowandColumn(sRoomInfo.lowestpoint.row,sRoomInfo.lowestpoint.col);
						if(tileIndex != -1)
						{
							m_ptrOriginTile = Map.m_pszTileArray[tileIndex];
							m_ptrCurrentOccupiedTile = m_ptrOriginTile;
							SetCurrentTile(m_ptrOriginTile,true);
							m_OriginTileUniqueIdentifier=0;
							
							//Get the position of the starting tile and set our officers position to the same position
							
							switch(m_OfficerInfo.officerClass)
							{
							case EOfficerRank.captain:
								m_zDepth = -120.0f;
								break;
							case EOfficerRank.firstofficer:
								m_zDepth = -115.0f;
								break;
							case EOfficerRank.helmsman:
								m_zDepth = -110.0f;			
								break;
							case EOfficerRank.security:
								m_zDepth = -105.0f;			
								break;
							case EOfficerRank.engineer:
								m_zDepth = -100.0f;				
								break;
							case EOfficerRank.comm:
								m_zDepth = -95.0f;							
								break;
							case EOfficerRank.counselor:
								m_zDepth = -90.0f;
								break;
							case EOfficerRank.medical:
								m_zDepth = -85.0f;	
								break;
							default:
								break;
							}
							
							// In medical rooms no hotspot is chosen; the officer stands on the
							// lowest-point tile itself.
							Vector3 vv = m_ptrCurrentOccupiedTile.getPosition();
							vv.z = m_zDepth;
							
							m_ptrGameObject.transform.position = vv;
						}
					}
				}
			
				// Officers with a start tile end hidden even after placement.
				m_ptrGameObject.SetActive(false);
			}
			else
			{
				m_ptrOriginTile = startTile;
				m_ptrCurrentOccupiedTile = startTile;
				// The room identifier of the start tile becomes the origin identifier; officers
				// use 0 instead.
				m_OriginTileUniqueIdentifier = m_ptrOriginTile.m_ptrICurrentRoom.GetIdentifier();
				
				if(m_CrewInfo != null)
				{
					GridInfo currentCrewTileGridInfo = GridInfo.GetGridInfoFromTile(m_ptrOriginTile);
					// The crew id comes from the grid code: the text after the first space is
					// "row,col", and the id is 20 * row + col. For example, "… 3,7" gives 67. A
					// code with no space is parsed as a whole.
					string crewPosition = currentCrewTileGridInfo.code.Substring(currentCrewTileGridInfo.code.IndexOf(' ') + 1);
					int crewRow = int.Parse(crewPosition.Split(',')[0]);
					int crewcolumn = int.Parse(crewPosition.Split(',')[1]);
					
					m_CrewUniqueId = 20 * crewRow + crewcolumn;
				}
				
				Vector3 v3 = m_ptrCurrentOccupiedTile.getPosition();
				
				// Non-officers sit at z -15, behind the officer depths of -85 to -120.
				v3.z = -15.0f;
				
				m_ptrGameObject.transform.position = v3; 		
			}

			((UnityEngine.Object)m_ptrGameObject).name = m_hashAvatarData["label"].ToString();
			m_ptrGameObject.layer = LayerMask.NameToLayer("Player");
			m_ptrGameObject.transform.parent = Map.g_sMapRootObject.transform.FindChild("Avatars");
			// The path finder starts from the tile the avatar occupies.
			m_ptrPathFinder.start = m_ptrCurrentOccupiedTile.getTileGameObject();
			currentMoveTypeState = EMoveType.ENTERED_ROOM;
			SetState(E_AVATAR_STATES.NONE);
		}
		else
		{
			// With no start tile the avatar starts inactive, hidden and in STATE_INACTIVE, with no
			// crew id and no tiles.
			m_CrewUniqueId = -1;
			
			m_IsActive = false;
			m_ptrPathFinder = m_ptrGameObject.AddComponent<PathFinder>();
			m_ptrPathFinder.Init();
			m_ptrOriginTile = null;
			m_ptrCurrentOccupiedTile = null;
			((UnityEngine.Object)m_ptrGameObject).name = m_hashAvatarData["label"].ToString();
			m_ptrGameObject.layer = LayerMask.NameToLayer("Player");
			m_ptrGameObject.transform.parent = Map.g_sMapRootObject.transform.FindChild("Avatars");
			
			m_ptrGameObject.SetActive(false);
			currentMoveTypeState = EMoveType.ENTERED_ROOM;
			SetState(E_AVATAR_STATES.STATE_INACTIVE);
			
			// Officers are still marked active and placed in their room unless the map is loading.
			// The game object stays hidden, because nothing here reactivates it.
			if(m_eAvatarRole == EAvatarRole.OFFICER)
			{
				m_IsActive = true;
				
				if(!Map.GetSharedInstance().GetLoading())
				{
					if(OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].room.GetType() == typeof(StaticRoomInfo))
					{
						StaticRoomInfo sRoomInfo = (StaticRoomInfo)OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].room;
						
						int tileIndex = Map.getIndexfromRowandColumn(sRoomInfo.lowestPoint.row,sRoomInfo.lowestPoint.col);
						if(tileIndex != -1)
						{
							m_ptrOriginTile = Map.m_pszTileArray[tileIndex];
							m_ptrCurrentOccupiedTile = m_ptrOriginTile;
							SetCurrentTile(m_ptrOriginTile,true);
							m_OriginTileUniqueIdentifier=0;
							
							int y = UnityEngine.Random.Range(0,OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].roomHotSpots.Count);
							
							m_CurrentTargetHotspot = OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].roomHotSpots[y];
							
							m_v2RoomHotspotDestination = m_ptrOriginTile.getHotSpotToTilePosition(m_CurrentTargetHotspot);
							
							switch(m_OfficerInfo.officerClass)
							{
							case EOfficerRank.captain:
								m_zDepth = -120.0f;
								break;
							case EOfficerRank.firstofficer:
								m_zDepth = -115.0f;
								break;
							case EOfficerRank.helmsman:
								m_zDepth = -110.0f;			
								break;
							case EOfficerRank.security:
								m_zDepth = -105.0f;			
								break;
							case EOfficerRank.engineer:
								m_zDepth = -100.0f;				
								break;
							case EOfficerRank.comm:
								m_zDepth = -95.0f;							
								break;
							case EOfficerRank.counselor:
								m_zDepth = -90.0f;
								break;
							case EOfficerRank.medical:
								m_zDepth = -85.0f;	
								break;
							default:
								break;
							}
							
							Vector3 v3 = m_v2RoomHotspotDestination;
							v3.z = m_zDepth;
							
							m_ptrGameObject.transform.position = v3;
							
							SetState(E_AVATAR_STATES.NONE);
						}
					}
					else if(OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].room.GetType() == typeof(MedicalRoomInfo))
					{
						MedicalRoomInfo sRoomInfo = (MedicalRoomInfo)OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].room;
						
						int tileIndex = Map.getIndexfromRowandColumn(sRoomInfo.lowestpoint.row,sRoomInfo.lowestpoint.col);
						if(tileIndex != -1)
						{
							m_ptrOriginTile = Map.m_pszTileArray[tileIndex];
							m_ptrCurrentOccupiedTile = m_ptrOriginTile;
							SetCurrentTile(m_ptrOriginTile,true);
							m_OriginTileUniqueIdentifier=0;
							
							//Get the position of the starting tile and set our officers position to the same position
							
							switch(m_OfficerInfo.officerClass)
							{
							case EOfficerRank.captain:
								m_zDepth = -120.0f;
								break;
							case EOfficerRank.firstofficer:
								m_zDepth = -115.0f;
								break;
							case EOfficerRank.helmsman:
								m_zDepth = -110.0f;			
								break;
							case EOfficerRank.security:
								m_zDepth = -105.0f;			
								break;
							case EOfficerRank.engineer:
								m_zDepth = -100.0f;				
								break;
							case EOfficerRank.comm:
								m_zDepth = -95.0f;							
								break;
							case EOfficerRank.counselor:
								m_zDepth = -90.0f;
								break;
							case EOfficerRank.medical:
								m_zDepth = -85.0f;	
								break;
							default:
								break;
							}
							
							Vector3 v3 = (Vector3)m_ptrCurrentOccupiedTile.getPosition();
							v3.z = m_zDepth;
							
							m_ptrGameObject.transform.position = v3;
							SetState(E_AVATAR_STATES.NONE);
						}
					}
				}
			}
		}
		// addToList controls only the general avatar list here and the owned-officer lists below;
		// crew lists were already updated in the crew case.
		if(addToList)
		{
			CharacterControl.SharedInstance().m_pszAvatarList.Add(this);
		}
		m_bIsVIPStoryComplete = false;
		m_bIsVIPStoryRunning = false;
		
		m_AvatarStateHolderList = new List<EAvatarStateHolder>();
		
		if(m_OfficerInfo != null)
		{
			// An officer counts as owned when it is a zero-cost "Default" unlock with no
			// associated room, or a "Reward" unlock. Only then, and only with addToList, it joins
			// the officer list and the session's purchased officers.
			if((m_OfficerInfo.unlockType == "Default" && m_OfficerInfo.associatedRoom == null && m_OfficerInfo.cost == Cost.zero) ||
			   m_OfficerInfo.unlockType == "Reward")
			{
				if(addToList)
				{
					CharacterControl.SharedInstance().m_pszOfficerAvatarList.Add(this);
					SessionManager.SharedInstance().AddPurchasedOfficers(this);
				}
			}
		}
		
		SaveStateToHolder();

		// The HUD details key is updated only once the game has finished loading, so avatars built
		// during loading skip it.
		if(MainDriver.GetSharedInstance()._gameLoadedCompletely)
		{
			SessionManager.SharedInstance().UpdateHUDDetailsKey();
		}
		
		// Event registration comes last, after every field above is set.
		RegisterEvents();	
	}
}
