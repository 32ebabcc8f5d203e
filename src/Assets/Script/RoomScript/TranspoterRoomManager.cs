/*
 * Runs the VIP officer panel of the transporter room. It builds the scrolled lists of active and
 * available officer items from a prefab, switches between the two tabs, shows the selected
 * officer's name, traits, stat bars and portrait, and starts that officer's introductory story.
 * The constructor caches the panel's children and registers for six events, and
 * Event_Handler_Callback then routes tab clicks, taps, story start, starbase and exit.
 * LoadVIPBundles waits for the VIP rooms bundle, or for an existing VIPStand sprite container,
 * before it calls an item-creation callback. VIPofficerId holds the selected officer code: item
 * creation, tab switches and taps write it, and story initiation reads it. DestroyVIPofficersItems
 * also unregisters the events, so after starbase, exit or story start the manager stops listening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements IEventListener so the shared EventHandler can call Event_Handler_Callback for every
/// EventId registered in RegisterEvents.
/// </summary>
public class TranspoterRoomManager : IEventListener
{
		#region New Members
		/// <summary>
		/// Root of the panel; every FindChild path in this class is resolved relative to it.
		/// </summary>
		private GameObject m_ptrVIPofficersPanel 	= null;
		private GameObject m_ptrInitiateStory		= null; 
		private GameObject m_ptrStarBase 			= null;
		/// <summary>
		/// The active and available tab buttons; swapping their default tints marks which tab is
		/// shown.
		/// </summary>
		private GameObject m_ptrActiveOfficer	 	= null;
		private GameObject m_ptrAvailableOfficer	= null;
		private GameObject m_ptrdraggable 			= null;
		private GameObject m_ptrdraggable1 			= null;
	
		/// <summary>
		/// Most recently instantiated list item; each Create call overwrites it.
		/// </summary>
		private GameObject infoItem = null;
		/// <summary>
		/// Scroll views that parent the list items; DestroyVIPofficersItems deletes their children
		/// and the tab handlers toggle which one is visible.
		/// </summary>
		private GameObject activedraggable = null;
		private GameObject availabledraggable = null;
		/// <summary>
		/// Resolved lazily on the first raycast in GetVIPOfficerObject.
		/// </summary>
		private Camera gameCamera; //! Camera that will be used to cast the Ray. 

		/// <summary>
		/// Has the same signature as both Create methods, so LoadVIPBundles can defer either one
		/// until the bundle is ready.
		/// </summary>
		public delegate void callbackpublic(GameObject objparent,Vector3 pos,string avatarInfo,bool isFirst,Object _vipOfficerItem);
		/// <summary>
		/// Only the Count of these code lists is read here; it decides whether VIPsPanel or the
		/// NoVIPsAvailable message is shown for a tab.
		/// </summary>
		public List<string> listavailableVips= new List<string>();
		public List<string> listActiveVips= new List<string>();
	
		/// <summary>
		/// Item objects in creation order; element 0 becomes the selection when its tab is opened.
		/// </summary>
		private List<GameObject> listAvailableVipObjects = new List<GameObject>();
		private List<GameObject> listActiveVipObjects = new List<GameObject>();
	
		/// <summary>
		/// Code of the selected officer, read from an item's "code" label and passed to the
		/// "oc110-" hash table lookup and to Avatar.GetAvatarByOfficerCode.
		/// </summary>
		private string VIPofficerId = null;
		/// <summary>
		/// Large portrait of the selected officer; it is destroyed before a replacement is made, so
		/// at most one exists.
		/// </summary>
		private GameObject avatarStatic = null;
		private OTSpriteAtlasCocos2D m_Container = null;
		#endregion
		/// <summary>
		/// Every FindChild path must exist under vipOfficersPanel, because a missing child returns
		/// null and the following .gameObject throws NullReferenceException.
		/// </summary>
		public TranspoterRoomManager(GameObject vipOfficersPanel)
		{
				m_ptrVIPofficersPanel 		= vipOfficersPanel;
				m_ptrInitiateStory = m_ptrVIPofficersPanel.transform.FindChild("BottomAnchor/Bottom Panel06").gameObject; 
				m_ptrStarBase = m_ptrVIPofficersPanel.transform.FindChild("BottomAnchor/Bottom Panel08").gameObject;
				m_ptrActiveOfficer = m_ptrVIPofficersPanel.transform.FindChild("BottomAnchor/Bottom Panel05").gameObject;
				m_ptrAvailableOfficer = m_ptrVIPofficersPanel.transform.FindChild("BottomAnchor/Bottom Panel03").gameObject;
				activedraggable = m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/ScrollPanel/ScrollViewForActiveOfficers").gameObject;
				availabledraggable = m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/ScrollPanel/ScrollViewForAvailableOfficers").gameObject;
				// The starting tints match the state the EVENT_ONCLICK_ACTIVEVIPS handler sets, so
				// the panel opens as if the active tab had been clicked.
				m_ptrAvailableOfficer.GetComponent<UIButton>().defaultColor = new Color32((byte)72, (byte)148, (byte)243, (byte)255);
				m_ptrAvailableOfficer.GetComponent<UIButton>().UpdateColor(true);
				m_ptrActiveOfficer.GetComponent<UIButton>().defaultColor = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
				m_ptrActiveOfficer.GetComponent<UIButton>().UpdateColor(true);
				// On iPad resolution the officer background grid is widened by 1.27 on x and
				// raised 20 units.
				if (ScreenResolution.g_bIsiPadResolution)
				{
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Officer1/CharacterBG_Grid").transform.localScale = new Vector3(1.27f,1f,1f);
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Officer1/CharacterBG_Grid").transform.localPosition = new Vector3(0,20f,0);
				}
				// Listening starts at construction and lasts until UnRegisterEvents runs from
				// Destroy or DestroyVIPofficersItems.
				RegisterEvents();

		}

		/// <summary>
		/// Instantiates one active-officer item under the active scroll view at pos, fills its name
		/// and code labels, swaps the placeholder sprite for a VIPStand avatar, and, when isFirst
		/// is set, makes it the selection and fills the detail panel.
		/// </summary>
		public void CreateActiveVIPofficerItem(GameObject objparent,Vector3 pos,string avatarInfo,bool isFirst,Object _vipOfficerItem)
		{
				infoItem = UnityEngine.Object.Instantiate(_vipOfficerItem) as GameObject;
				infoItem.transform.parent = objparent.transform.FindChild("CenterAnchor/VIPsPanel/ScrollPanel/ScrollViewForActiveOfficers");
				infoItem.transform.localScale = new Vector3(1,0.8f,1);
				infoItem.transform.localPosition = pos;
				infoItem.transform.FindChild("enable").gameObject.SetActive(false);
				// Officer data comes from the hash table keyed by "oc110-" plus the code.
				OfficerInfo info1 = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode("oc110-"+avatarInfo));
				infoItem.transform.FindChild("TextName").GetComponent<UILabel>().text = Avatar.trimOfficerName(info1.label);
				// The code label gets avatarInfo as passed, and selection later reads VIPofficerId
				// back from this label.
				infoItem.transform.FindChild("code").GetComponent<UILabel>().text = avatarInfo;
				if (avatarInfo != null)
				{
						// The VIPStand sprite container is created inside runtime-creation mode
						// only when none exists, so every item shares one atlas.
						OT.RuntimeCreationMode(true);
						    if (OT.ContainerByName("VIPStand") == null)
      					{	      
      						        GameObject spriteContainerGo = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.VIP_ROOMS,"VIPStand");
      						        m_Container = spriteContainerGo.GetComponent<OTSpriteAtlasCocos2D>();
      					} 
						   	else 
						   	{
						    		m_Container = OT.ContainerByName("VIPStand") as OTSpriteAtlasCocos2D;
						   	}
						// The name is set so that the ContainerByName("VIPStand") lookups below
						// and in SetVIPofficerInfo find this container.
						m_Container.name = "VIPStand";	
						OT.RuntimeCreationMode(false);
					   
						GameObject avatarPrefab = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Avatars/Prefabs/VIPStand")) as GameObject;
						avatarPrefab.name = "AvatarImage";
						avatarPrefab.SetActive(true);
						avatarPrefab.transform.parent = infoItem.transform;
						// The avatar is placed 20 right and 26 below the "Officer1_1" placeholder,
						// which is then hidden so only the avatar shows.
						Vector3 tempPos = infoItem.transform.FindChild("Officer1_1").transform.localPosition;
						avatarPrefab.transform.localPosition = new Vector3(tempPos.x+20,tempPos.y-26,tempPos.z);
						infoItem.transform.FindChild("Officer1_1").GetComponent<UISprite>().enabled = false;
						avatarPrefab.transform.localScale = new Vector3(1,1,1);
						// Prefers the frame built from avatarInfo.code when the atlas has it
						// (GetFrameIndex not -1), else falls back to the officer's own code; for
						// code "abc" the frame is "abc_o637_0".
						if(info1.avatarInfo != null && OT.ContainerByName("VIPStand").GetFrameIndex(info1.avatarInfo.code + "_o637_0") != -1)
						{
								avatarPrefab.transform.GetChild(0).GetComponent<OTSprite>().frameName = info1.avatarInfo.code + "_o637_0";
						}
						else
						{
								avatarPrefab.transform.GetChild(0).GetComponent<OTSprite>().frameName = info1.code + "_o637_0";
						}
						// List avatars go on the OTClip layer, while the large portrait uses NGUI.
						avatarPrefab.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("OTClip");
						avatarPrefab.transform.GetChild(0).GetComponent<OTSprite>().Reset();
				}
				// isFirst makes this item the initial selection: it gets the highlight and fills
				// the detail panel.
				if (isFirst == true)
				{
						VIPofficerId = infoItem.transform.FindChild("code").GetComponent<UILabel>().text;
						ResetDisable(infoItem);
						SetVIPofficerInfo(info1);
				}	
				// Adding an active item also brings the active scroll view to the front.
				activedraggable.gameObject.SetActive(true);
				availabledraggable.gameObject.SetActive(false);
				listActiveVipObjects.Add(infoItem);
		}

		/// <summary>
		/// Same construction as CreateActiveVIPofficerItem, except the parent is cached in
		/// m_ptrdraggable1, the code label comes from info1.code, and the scroll-view visibility is
		/// left unchanged.
		/// </summary>
		public void CreateAvailableVIPofficerItem(GameObject objparent,Vector3 pos,string avatarInfo,bool isFirst,Object _vipOfficerItem)
		{   
			    m_ptrdraggable1 = objparent.transform.FindChild("CenterAnchor/VIPsPanel/ScrollPanel/ScrollViewForAvailableOfficers").gameObject;
				infoItem = UnityEngine.Object.Instantiate(_vipOfficerItem) as GameObject;
				infoItem.transform.parent = m_ptrdraggable1.transform;
				infoItem.transform.localScale = new Vector3(1,0.8f,1);
				infoItem.transform.localPosition = pos;
				infoItem.transform.FindChild("enable").gameObject.SetActive(false);
				OfficerInfo info1 = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode("oc110-"+avatarInfo));
				infoItem.transform.FindChild("TextName").GetComponent<UILabel>().text = Avatar.trimOfficerName(info1.label);
				infoItem.transform.FindChild("code").GetComponent<UILabel>().text = info1.code;
				if (avatarInfo != null)
				{
						OT.RuntimeCreationMode(true);
						      if (OT.ContainerByName("VIPStand") == null)
      						{	      
      							        GameObject spriteContainerGo = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.VIP_ROOMS,"VIPStand");
      							        m_Container = spriteContainerGo.GetComponent<OTSpriteAtlasCocos2D>();
      						} 
							   	else 
							   	{
							    	m_Container = OT.ContainerByName("VIPStand") as OTSpriteAtlasCocos2D;
							   	}
							m_Container.name = "VIPStand";	
							OT.RuntimeCreationMode(false);
						    
							GameObject avatarPrefab = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Avatars/Prefabs/VIPStand")) as GameObject;
							avatarPrefab.name = "AvatarImage";
							avatarPrefab.SetActive(true);
							avatarPrefab.transform.parent = infoItem.transform;
							Vector3 tempPos = infoItem.transform.FindChild("Officer1_1").transform.localPosition;
							avatarPrefab.transform.localPosition = new Vector3(tempPos.x+20,tempPos.y-26,tempPos.z);
							infoItem.transform.FindChild("Officer1_1").GetComponent<UISprite>().enabled = false;
							avatarPrefab.transform.localScale = new Vector3(1,1,1);
							if(info1.avatarInfo != null && OT.ContainerByName("VIPStand").GetFrameIndex(info1.avatarInfo.code + "_o637_0") != -1)
							{
									avatarPrefab.transform.GetChild(0).GetComponent<OTSprite>().frameName = info1.avatarInfo.code + "_o637_0";
							}
							else
							{
									avatarPrefab.transform.GetChild(0).GetComponent<OTSprite>().frameName = info1.code + "_o637_0";
							}
							avatarPrefab.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("OTClip");
							avatarPrefab.transform.GetChild(0).GetComponent<OTSprite>();
				}
				if (isFirst == true)
				{
						VIPofficerId = infoItem.transform.FindChild("code").GetComponent<UILabel>().text;
						ResetDisable(infoItem);
						SetVIPofficerInfo(info1);
				}
				listAvailableVipObjects.Add(infoItem);
		}

		private void Update()
		{
		}
	
		/// <summary>
		/// Casts a ray from the GameUI camera through the screen point and returns the hit object
		/// only if its collider is tagged "VIPofficerItem"; otherwise it returns null.
		/// </summary>
		public GameObject GetVIPOfficerObject(Vector2 touchPos)
		{
				if (gameCamera == null)
				{
						// Requires a "GameUI/Camera" object in the scene; if it is missing, Find
						// returns null and accessing .camera throws.
						gameCamera = GameObject.Find("GameUI/Camera").camera;
				}	
				Ray ray = gameCamera.ScreenPointToRay(touchPos);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, Mathf.Infinity))
				{
					if ((hit.collider) && hit.collider.tag == "VIPofficerItem")
					{
							return hit.collider.gameObject;
					}	
				}
				return null;
		}

		/// <summary>
		/// Coroutine that starts the VIP rooms bundle download, yields each frame until it is
		/// ready, then calls func with args and switches the UI to the VIP officers screen.
		/// </summary>
		public IEnumerator LoadVIPBundles(callbackpublic func,params System.Object[] args)
		{
				BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.VIP_ROOMS);	
				// The loop ends as soon as either the bundle is available or a VIPStand container
				// already exists.
				while(BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.VIP_ROOMS) == null && OT.ContainerByName("VIPStand") == null)
				{
					yield return null;
				}
			    Debug.Log(BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.VIP_ROOMS) == null);
				// args must hold parent, position, code, isFirst flag and prefab in that order; a
				// wrong type throws InvalidCastException, and fewer than five entries throw
				// IndexOutOfRangeException.
				func((GameObject)args[0],(Vector3)args[1],(string)args[2],(bool)args[3],(UnityEngine.Object)args[4]);
				//added to set ui state on load completion
				UIController.GetSharedInstance().SetState(UIController.EUIState.VIPofficersScreen);			
		}

		#region Event Handler
		public void RegisterEvents()
		{
				EventHandler.SharedInstance().AddListener(EventId.EVENT_ONCLICK_AVAILABLEVIPS, this);	
				EventHandler.SharedInstance().AddListener(EventId.EVENT_ONCLICK_ACTIVEVIPS, this);
				EventHandler.SharedInstance().AddListener(EventId.EVENT_ONCLICK_STARBASE, this);	
				EventHandler.SharedInstance().AddListener(EventId.EVENT_ONCLICK_INITATESTORY, this);	
				EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
				EventHandler.SharedInstance().AddListener(EventId.EVENT_TELEPORT_EXITCLICK, this);	
		}

		public void UnRegisterEvents()
		{
				EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ONCLICK_AVAILABLEVIPS, this);	
				EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ONCLICK_ACTIVEVIPS, this);
				EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ONCLICK_STARBASE, this);	
				EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ONCLICK_INITATESTORY, this);	
				EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
				EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TELEPORT_EXITCLICK, this);
		}

		/// <summary>
		/// Dispatches the six registered events; the tab cases set button tints, scroll-view
		/// visibility and selection, and the others leave the panel.
		/// </summary>
		public void Event_Handler_Callback(EventId type, object data)
		{	
				switch(type)
				{
						// Available tab: shows the starbase button instead of Initiate Story and
						// brings the available scroll view to the front.
						case EventId.EVENT_ONCLICK_AVAILABLEVIPS:
								m_ptrStarBase.gameObject.SetActive(true);
								m_ptrInitiateStory.gameObject.SetActive(false);
								activedraggable.gameObject.SetActive(false);
								availabledraggable.gameObject.SetActive(true);
								m_ptrAvailableOfficer.GetComponent<UIButton>().defaultColor = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
								m_ptrAvailableOfficer.GetComponent<UIButton>().UpdateColor(true);
								m_ptrActiveOfficer.GetComponent<UIButton>().defaultColor = new Color32((byte)248, (byte)240, (byte)0, (byte)255);
								m_ptrActiveOfficer.GetComponent<UIButton>().UpdateColor(true);
								if (listavailableVips.Count > 0)
								{
										m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel").gameObject.SetActive(true);
										m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/NoVIPsAvailable").gameObject.SetActive(false);
								}
								else
								{
										m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel").gameObject.SetActive(false);
										m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/NoVIPsAvailable").gameObject.SetActive(true);
								}
								// The first available item becomes the selection so the detail
								// panel matches the newly shown tab.
								if (listAvailableVipObjects.Count > 0)
								{
										GameObject obj = listAvailableVipObjects[0];
										VIPofficerId = obj.transform.FindChild("code").GetComponent<UILabel>().text;
										ResetDisable(obj);
										SetVIPofficerInfo(new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode("oc110-"+VIPofficerId)));
								}
								break;
							
						// Active tab: the reverse of the available case, with Initiate Story shown
						// and the starbase button hidden.
						case EventId.EVENT_ONCLICK_ACTIVEVIPS:
								m_ptrStarBase.gameObject.SetActive(false);
								m_ptrInitiateStory.gameObject.SetActive(true);
								activedraggable.gameObject.SetActive(true);
								availabledraggable.gameObject.SetActive(false);
								m_ptrAvailableOfficer.GetComponent<UIButton>().defaultColor = new Color32((byte)72, (byte)148, (byte)243, (byte)255);
								m_ptrAvailableOfficer.GetComponent<UIButton>().UpdateColor(true);
								m_ptrActiveOfficer.GetComponent<UIButton>().defaultColor = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
								m_ptrActiveOfficer.GetComponent<UIButton>().UpdateColor(true);
								// With no active VIPs, Initiate Story is disabled and greyed, but
								// SetVIPofficerInfo below resets the button from the story-session
								// state whenever an item is selected.
								if (listActiveVips.Count > 0)
								{
										m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel").gameObject.SetActive(true);
										m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/NoVIPsAvailable").gameObject.SetActive(false);
										m_ptrInitiateStory.GetComponent<UIButton>().enabled = true;
										m_ptrInitiateStory.GetComponent<UIButton>().defaultColor = new Color32((byte)228, (byte)124, (byte)0, (byte)255);
										m_ptrInitiateStory.GetComponent<UIButton>().UpdateColor(true);
									
								}
								else
								{
										m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel").gameObject.SetActive(false);
										m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/NoVIPsAvailable").gameObject.SetActive(true);
										m_ptrInitiateStory.GetComponent<UIButton>().enabled = false;
										m_ptrInitiateStory.GetComponent<UIButton>().defaultColor = new Color32((byte)135, (byte)135, (byte)135, (byte)255);
										m_ptrInitiateStory.GetComponent<UIButton>().UpdateColor(true);
								}
								if (listActiveVipObjects.Count > 0)
								{    
										GameObject obj = listActiveVipObjects[0];
										VIPofficerId = obj.transform.FindChild("code").GetComponent<UILabel>().text;
										ResetDisable(obj);
										SetVIPofficerInfo(new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode("oc110-"+VIPofficerId)));
								}
								break;
						// Leaving for the starbase tears down the items and unregisters this
						// listener.
						case EventId.EVENT_ONCLICK_STARBASE:
								UIController.GetSharedInstance().SetState(UIController.EUIState.StarBase);
								DestroyVIPofficersItems();
								//! destroy the drag nd drop items
								break;
						// Looks up an existing Avatar for the selected code; if none exists, one
						// is created from the hash table and added to the owned VIP list before
						// the story starts.
						case EventId.EVENT_ONCLICK_INITATESTORY:
								Avatar selectedAvatar = Avatar.GetAvatarByOfficerCode(VIPofficerId);
								if ( null != selectedAvatar )
								{
										// A story starts only when none is running for this
										// avatar; otherwise the click has no effect and the items
										// stay.
										if(false == selectedAvatar.GetIsVIPStoryRunning())
					   					{
												    OfficerStoryControl.SharedInstance().StartOfficerStory(selectedAvatar.GetOfficerInfo().introductoryChallenge, null, null);	
											   		selectedAvatar.SetIsVIPStoryRunning(true);
											   		DestroyVIPofficersItems();
										}//if isstortyrun
								}// if null check
								else
								{
										// If a VIP becomes active and its story has never been taken we must make the Avatar from his code and render the info.
										selectedAvatar = CharacterControl.SharedInstance().InitAvatar("oc110-"+VIPofficerId,false);
										// InitAvatar may return null, in which case nothing starts
										// and the panel stays as it is.
										if ( null != selectedAvatar)
										{
												selectedAvatar.SetVIP(true);
												CharacterControl.SharedInstance().m_pszOwnedVIPList.Add(selectedAvatar);

												if(false == selectedAvatar.GetIsVIPStoryRunning())
					   							{
												    		OfficerStoryControl.SharedInstance().StartOfficerStory(selectedAvatar.GetOfficerInfo().introductoryChallenge, null, null);	
											   				selectedAvatar.SetIsVIPStoryRunning(true);
											   				DestroyVIPofficersItems();

												}
										}
								}
								break;
						// A tap selects whichever tagged item lies under the mouse position, plays
						// the select sound and moves the highlight and detail panel to it.
						case EventId.EVENT_FIRST:
								GameObject item = GetVIPOfficerObject(Input.mousePosition);
								if ( item != null )
								{	
										SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_OfficerSelectSound,1.0f,false,1);
										VIPofficerId = item.transform.FindChild("code").GetComponent<UILabel>().text;
										ResetDisable(item);
										SetVIPofficerInfo(new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode("oc110-"+VIPofficerId)));
										item = null;	
								}
								break;
						// Exiting tears down the items and stops listening.
						case EventId.EVENT_TELEPORT_EXITCLICK:
							DestroyVIPofficersItems();
							break;
				}
		}

		#endregion

		#region Private Functions
		/// <summary>
		/// Fills the detail panel from info: name, up to four traits, four stat bars, a fresh
		/// portrait and the Initiate Story button state.
		/// </summary>
		private void SetVIPofficerInfo(OfficerInfo info)
		{
				m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Text-TrainOfficers").GetComponent<UILabel>().text = info.label;
				// Each trait line shows as "label:description"; lines beyond the trait count are
				// hidden, and the third and fourth lines are shown or hidden together.
				if (info.officerTraits.Count > 0)
				{
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescone").gameObject.SetActive(true);
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescone").GetComponent<UILabel>().text = info.officerTraits[0].label+":"+info.officerTraits[0].traitDescription;
				}
				else
				{
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescone").gameObject.SetActive(false);
				}
				if (info.officerTraits.Count > 1)
				{
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDesctwo").gameObject.SetActive(true);
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDesctwo").GetComponent<UILabel>().text = info.officerTraits[1].label+":"+info.officerTraits[1].traitDescription;
				}
				else
				{
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDesctwo").gameObject.SetActive(false);
				}
				if (info.officerTraits.Count > 2)
				{
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescthree").gameObject.SetActive(true);
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescfour").gameObject.SetActive(true);
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescthree").GetComponent<UILabel>().text = info.officerTraits[2].label+":"+info.officerTraits[2].traitDescription;
						// With exactly three traits, the fourth line is shown but left empty.
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescfour").GetComponent<UILabel>().text = info.officerTraits.Count > 3 ? info.officerTraits[3].label+":"+info.officerTraits[3].traitDescription : "";
				}
				else
				{
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescthree").GetComponent<UILabel>().text = "";
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescfour").GetComponent<UILabel>().text = "";
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescthree").gameObject.SetActive(false);
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/DraggablePanel/TextDescfour").gameObject.SetActive(false);
				}
				m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Diplomacy Bar/Text").GetComponent<UILabel>().text = info.Diplomacy.ToString();
				// Stat bars fill in proportion to a maximum of 300, so Diplomacy 150 fills half
				// the bar.
				m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Diplomacy Bar/Pink").GetComponent<UISprite>().fillAmount = info.Diplomacy/300.0f;
				m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Combat Bar/Text").GetComponent<UILabel>().text = info.Combat.ToString();
				m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Combat Bar/Yellow").GetComponent<UISprite>().fillAmount = info.Combat/300.0f;
				m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Science Bar/Text").GetComponent<UILabel>().text = info.Science.ToString();
				m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Science Bar/Blue").GetComponent<UISprite>().fillAmount = info.Science/300.0f;
				m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Engineering Bar/Text").GetComponent<UILabel>().text = info.Engineering.ToString();
				m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Engineering Bar/Red").GetComponent<UISprite>().fillAmount = info.Engineering/300.0f;
				if (info != null)
				{
						if (avatarStatic != null)
						{
								UnityEngine.Object.Destroy(avatarStatic);
								avatarStatic = null;
						}
						// The previous portrait was destroyed above, so only the current officer's
						// portrait remains under VIPsPanel.
						avatarStatic = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Avatars/Prefabs/VIPStand")) as GameObject;
						avatarStatic.name = "AvatarImage";
						avatarStatic.SetActive(true);
						avatarStatic.transform.parent = m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel").transform;
						Vector3 tempPos = m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Officer1").transform.localPosition;
						// z is set to -15 so the portrait is drawn at that depth rather than at
						// the placeholder's.
						tempPos.z = -15;
						avatarStatic.transform.localPosition = tempPos;
						m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/VIPsPanel/Officer1").GetComponent<UISprite>().enabled = false;				
						avatarStatic.transform.localScale = new Vector3(1.5f,1.5f,1.5f);

						// Frame choice is the same as for list items: avatarInfo.code if the atlas
						// has that frame, otherwise the officer's code.
						if( info.avatarInfo != null && OT.ContainerByName("VIPStand").GetFrameIndex(info.avatarInfo.code + "_o637_0") != -1)
						{
								avatarStatic.transform.GetChild(0).GetComponent<OTSprite>().frameName = info.avatarInfo.code + "_o637_0";
						}
						else
						{
								avatarStatic.transform.GetChild(0).GetComponent<OTSprite>().frameName = info.code + "_o637_0";
						}

						avatarStatic.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("NGUI");
						avatarStatic.transform.GetChild(0).GetComponent<OTSprite>().Reset();
				}


				// Trim('s') removes leading and trailing 's' characters, so "s12s" becomes "12";
				// if a story session already exists under that code the button is disabled and
				// greyed, otherwise it is enabled with its active tint.
				if (info.introductoryChallenge != null && SessionManager.SharedInstance().GetStorySession(info.introductoryChallenge.code.Trim('s'))!=null)
				{
						m_ptrInitiateStory.GetComponent<UIButton>().enabled = false;
						m_ptrInitiateStory.GetComponent<UIButton>().defaultColor = new Color32((byte)135, (byte)135, (byte)135, (byte)255);
						m_ptrInitiateStory.GetComponent<UIButton>().UpdateColor(true);
				}
				else
				{
						m_ptrInitiateStory.GetComponent<UIButton>().enabled = true;
						m_ptrInitiateStory.GetComponent<UIButton>().defaultColor =  new Color32((byte)228, (byte)124, (byte)0, (byte)255);
						m_ptrInitiateStory.GetComponent<UIButton>().UpdateColor(true);
				}
		}
	
		/// <summary>
		/// Object.Destroy takes effect at the end of the frame, so the enumeration over each scroll
		/// view's children still visits every item while each one is removed from its object list.
		/// </summary>
		private void DestroyVIPofficersItems()
		{
			    foreach(Transform obj in activedraggable.transform)
			    {	
					listActiveVipObjects.Remove(obj.gameObject);
					UnityEngine.Object.Destroy(obj.gameObject); 
				}
			    foreach(Transform obj in availabledraggable.transform)
			    {	
					listAvailableVipObjects.Remove(obj.gameObject);
					UnityEngine.Object.Destroy(obj.gameObject); 
				}
				// The manager stops receiving events after teardown; only a new RegisterEvents
				// call restores them.
				UnRegisterEvents();

		}
		/// <summary>
		/// Turns off the "enable" highlight child on every sibling, then turns it on for item, so
		/// exactly one item in that scroll view is highlighted; every sibling must have an "enable"
		/// child or FindChild returns null and the call throws.
		/// </summary>
		private void ResetDisable(GameObject item)
		{
				foreach(Transform obj in item.transform.parent)
				{
					obj.transform.FindChild("enable").gameObject.SetActive(false);
				}
				item.transform.FindChild("enable").gameObject.SetActive(true);

		}
		#endregion
		/// <summary>
		/// Only unregisters events; list items and the portrait are left in place.
		/// </summary>
		public void Destroy()
		{
			UnRegisterEvents();
		}
}
