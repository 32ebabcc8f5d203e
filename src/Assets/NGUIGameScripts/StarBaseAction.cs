/*
 * Builds the star base map at runtime from the star base entity table, with one clickable node per
 * entry, and routes clicks into VIP rooms or the Trexilian cantina. A node click loads that room's
 * sprite containers and animations through loadVipRoomOTAssets, builds the shared federation room
 * object if none exists, and then switches the UI state. OnClickExit uses the state recorded on
 * entry to choose where to return. The VIP rooms bundle is held from OnEnable to OnDisable, and
 * while the component is enabled, events can load or unload room assets through the same methods.
 */
using UnityEngine;
using System.Collections;

public class StarBaseAction : MonoBehaviour,IEventListener
{

	/// <summary>
	/// UI state that was previous when a room was opened; OnClickExit reads it to decide where to
	/// go back to and then resets it to None.
	/// </summary>
	UIController.EUIState prevState = UIController.EUIState.None;
	
	/// <summary>
	/// Characters sprite atlas and animation of the last loaded room, while the 1-suffixed pair
	/// holds the room background; all four are set by loadVipRoomOTAssets and cleared by
	/// unloadVIPRoomAssets.
	/// </summary>
	public OTSpriteAtlasCocos2D m_Container;
	public OTAnimation m_Animation;
	public OTSpriteAtlasCocos2D m_Container1;
    public OTAnimation m_Animation1;
    bool areNodesCreated = false;
	
	//Mission_440:Due to deleting null btw gameobject and viproomAction it became needed launched per instance
	public static string m_SelectedVIPRoom = System.String.Empty;
	
	/// <summary>
	/// Creates one node per star base entry under this object, so the entity groups must already
	/// hold that table; if the group or its entities table is missing, the lookup throws.
	/// </summary>
	public void Awake()
	{
		Hashtable pszStarBases = ((Hashtable)MainDriver.g_hashEntityGroups["oc123"])["entities"] as Hashtable;
		GameObject pNodePrefab = Resources.Load<GameObject>("Common/Prefabs/StarBaseNode");
		
		foreach (string szKey in pszStarBases.Keys)
		{
			StarBase pStarBase = new StarBase(pszStarBases[szKey] as Hashtable);
			GameObject pNode = Instantiate(pNodePrefab) as GameObject;
			pNode.transform.parent = transform;
			pNode.transform.FindChild("Name").GetComponent<UILabel>().text = pStarBase.label;
			// The node is named after the second hyphen-separated part of the associated room,
			// e.g. "room-ABC" gives "ABC"; OnClickFederationEmbassy later reads this name as the
			// room key, and a value with no hyphen throws IndexOutOfRangeException.
			pNode.name = pStarBase.associatedRoom.Split('-')[1];
			pNode.transform.FindChild("Code").GetComponent<UILabel>().text = pStarBase.associatedRoom.Split('-')[1];
			pNode.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickFederationEmbassy));
			pNode.transform.localScale = new Vector3(0.2500295f, 0.2500295f, 0.2500295f);
			
			// Positions are offsets from the world point under the screen's bottom-left corner,
			// divided by 19 for icons and 19.5 for labels, so an icon x of 190 lands 10 world
			// units right of that corner.
			Vector3 iconPosition = UIController.camera_nui.ScreenToWorldPoint(Vector3.zero);
			iconPosition.x += pStarBase.iconPosition.x / 19f;
			iconPosition.y += pStarBase.iconPosition.y / 19f;
			pNode.transform.position = iconPosition;
			
			Vector3 labelPosition = UIController.camera_nui.ScreenToWorldPoint(Vector3.zero);
			labelPosition.x += pStarBase.labelPosition.x / 19.5f;
			labelPosition.y += pStarBase.labelPosition.y / 19.5f;
			pNode.transform.FindChild("Name").position = labelPosition;
			
			// The iPad branch overrides the uniform scale set above, so it has to stay after that
			// assignment.
			if (ScreenResolution.g_bIsiPadResolution)
			{
				pNode.transform.localScale = new Vector3(0.19f, 0.18f, 0.25f);
			}
		}
	}
	
	/// <summary>
	/// Back navigation: an active away mission returns to character selection; arriving from the
	/// VIP officers screen or from ship view raises a static room click for TELEPORTING; otherwise
	/// the main menu colliders are re-enabled and the exploration map is shown.
	/// </summary>
	public void OnClickExit()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f);
		if (AwayMissionControl.SharedInstance().GetCurrentAwayMission() != null)
		{
			UIController.GetSharedInstance().SetState(UIController.EUIState.AwayMissionCharacterSelectionScreen);
		}
		else if (UIController.GetSharedInstance().GetPreviousState() == UIController.EUIState.VIPofficersScreen || (prevState == UIController.EUIState.VIPofficersScreen || UIController.m_bIsFromShipView))
		{
			System.Collections.Hashtable pszMap = new System.Collections.Hashtable();
			pszMap.Add("roomName","TELEPORTING");
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_STATICROOM_CLICK,pszMap);
		}
		else
		{
			UIController.GetSharedInstance().SetMainMenuColliders( true );
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
		}
		// Cleared so a later exit doesn't reuse a stale entry state.
		prevState = UIController.EUIState.None;
	}
	
	public void OnEnable()
	{
		
		// The bundle is loaded before any room can be opened, since room prefabs and OT assets are
		// instantiated from it; OnDisable releases it.
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.VIP_ROOMS);
		RegisterEvents();
		EventDelegate onBackButtonClick = new EventDelegate(this, "OnClickExit");
		// Routes the device back button to OnClickExit by method name, so renaming that method
		// breaks this binding.
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(onBackButtonClick);
	}
	
	private void OnDisable()
	{
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.VIP_ROOMS);
		
		// Frees the texture of the star base sprite held by UIController, which requires
		// m_ptrStarBase to still be set when this component is disabled.
		Resources.UnloadAsset(UIController.GetSharedInstance().m_ptrStarBase.GetComponent<SpriteRenderer> ().sprite.texture);
		UnRegisterEvents();
	}
	
	public void OnClickFederationEmbassy()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1.0f);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f);
		//The name of the pressed button identifies the room and which officers are visible in it
		m_SelectedVIPRoom = UIButton.current.name;
		//Added for Exploration Room_436
		VIPRoomAction.currentRoom = m_SelectedVIPRoom;
		
		// Asset names are built from the room key: key ABC loads ABC_charactersContainer,
		// ABC_charactersAnimations, ABC_bgContainer and ABC_bgAnimations from the VIP rooms
		// bundle.
		loadVipRoomOTAssets(m_SelectedVIPRoom + "_charactersContainer", m_SelectedVIPRoom + "_charactersAnimations", m_SelectedVIPRoom + "_bgContainer", m_SelectedVIPRoom + "_bgAnimations");
		
		// The room object and its bottom panel are built only while none exists; when one is
		// already present, this whole block is skipped and only the state changes below run.
		if (UIController.GetSharedInstance().m_ptrFederationRoom == null)
		{
			UIController.GetSharedInstance().m_ptrFederationRoom = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.VIP_ROOMS, VIPRoomAction.currentRoom + "_prefab");
			UIController.GetSharedInstance().m_ptrFederationRoom.transform.parent = UIController.GetSharedInstance().m_ptrMainMenu.transform.parent;
						
			GameObject pMissionBottomPanel = Instantiate((GameObject)Resources.Load("Exploration/Prefabs/VIPRoomBottomPanel")) as GameObject;
			pMissionBottomPanel.name = "VIPRoomBottomPanel";
			pMissionBottomPanel.transform.parent = UIController.GetSharedInstance().m_ptrFederationRoom.transform;
			pMissionBottomPanel.transform.localScale = Vector3.one;
			pMissionBottomPanel.transform.localPosition = Vector3.zero;
			UIController.GetSharedInstance().m_ptrFederationRoom.transform.FindChild("VIPRoomBottomPanel/Anchor - Bottom").GetComponent<UIAnchor>().uiCamera = UIController.camera_nui;
			// The title comes from the room info looked up by the prefixed room key.
			UIController.GetSharedInstance().m_ptrFederationRoom.transform.FindChild("VIPRoomBottomPanel/Anchor - Bottom/TitleText").GetComponent<UILabel>().text = (new StarBaseRoomInfo(HashTableRetrieval.GetHashTableFromStringCode("oc124-" + m_SelectedVIPRoom)).roomLabel);
			UIController.GetSharedInstance().m_ptrFederationRoom.transform.FindChild("VIPRoomBottomPanel/Anchor - BottomRight").GetComponent<UIAnchor>().uiCamera = UIController.camera_nui;
			EventDelegate onBackButtonClick = new EventDelegate(UIController.GetSharedInstance().m_ptrFederationRoom.GetComponent<VIPRoomAction>(),"OnClickBack");
			UIButton btnMsgText = UIController.GetSharedInstance().m_ptrFederationRoom.transform.FindChild("VIPRoomBottomPanel/Anchor - BottomRight/TitleBack").GetComponent<UIButton>();
			// Replacing the whole onClick list, rather than adding to it, leaves the back button
			// with exactly one handler, the room's OnClickBack.
			btnMsgText.onClick = new System.Collections.Generic.List<EventDelegate>{onBackButtonClick};
			
			UIController.GetSharedInstance().m_ptrFederationRoom.name = "FederationRoom";
			UIController.GetSharedInstance().m_ptrFederationRoom.transform.localScale = Vector3.one;
			
			if (ScreenResolution.g_bIsiPadResolution)
			{
				UIController.GetSharedInstance().m_ptrFederationRoom.transform.FindChild("VIPRoomBottomPanel/Anchor - BottomRight").transform.localScale = new Vector3(1f, 0.8f, 1f);
			}
			
			// Created inactive; VIPs are loaded only if VIPRoomAction.currentRoomObject is already
			// set, using the characters atlas and animation just loaded.
			UIController.GetSharedInstance().m_ptrFederationRoom.SetActive(false);
			if(VIPRoomAction.currentRoomObject != null)
			{
				VIPRoomAction.currentRoomObject.LoadVipsInRoom(m_SelectedVIPRoom, m_Container, m_Animation);
			}
		}
		// The previous state is read before SetState, so OnClickExit can tell where the room was
		// entered from.
		prevState = UIController.GetSharedInstance().GetPreviousState();
		UIController.GetSharedInstance().SetState( UIController.EUIState.FederationRoom );
	}
	
	/// <summary>
	/// Sets the federation room state one frame later by yielding null once; it runs only when
	/// started with StartCoroutine.
	/// </summary>
	private IEnumerator ChangeStateInNextFrame()
	{
		yield return null;
		UIController.GetSharedInstance().SetState( UIController.EUIState.FederationRoom );
	}
	
	/// <summary>
	/// Opens the cantina and points every sprite under its Sprites child at m_Animation with speed
	/// 2. m_Animation is whatever loadVipRoomOTAssets loaded last, so the cantina set should be
	/// loaded first, e.g. by EVENT_LOAD_TREXILIAN_CANTINA_OT_ASSETS.
	/// </summary>
	public void OnClickTrexilianCantina()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1.0f);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f);

		prevState = UIController.GetSharedInstance().GetPreviousState();
		UIController.GetSharedInstance().SetState(UIController.EUIState.TrexilianCantina);
		
		//Some of the Trex ships are not ending up with the proper skin therefore assigining OT manually.
		GameObject ptrCantina = UIController.camera_nui.transform.FindChild("Anchor/TrexilianCantina").gameObject;
		foreach (Transform ptrTransform in ptrCantina.transform.FindChild ("Sprites").gameObject.transform)
		{
			if(ptrTransform!=null)
			{
				((ptrTransform) as Transform).GetComponent<OTAnimatingSprite>().animation = m_Animation;
				((ptrTransform) as Transform).GetComponent<OTAnimatingSprite>().speed = 2f;
			}
		}
		// Hides the clicked button, read through UIButton.current, so this method only works as an
		// NGUI click handler.
		UIButton.current.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Loading OT Assets related to any VIP Room
	/// </summary>
	/// <param name="charactersOTName">Characters OTName.</param>
	/// <param name="charactersOTAnim">Characters OT Anim.</param>
	/// <param name="backgroundOTName">Background OTName.</param>
	/// <param name="backgroundOTAnim">Background OT Anim.</param>
	private void loadVipRoomOTAssets (string charactersOTName, string charactersOTAnim, string backgroundOTName, string backgroundOTAnim)
	{
		// Resolves the characters pair first and then the background pair, each container before
		// its animation so the framesets can be linked to it.
		Debug.Log ("loadVipRoomOTAssets: " + charactersOTName);
		
		// Runtime creation mode is switched on for the whole load and off at the end; an exception
		// in between leaves it on.
		OT.RuntimeCreationMode (true);
		// Reuses a container that OT already knows by this name, or else instantiates one from the
		// VIP rooms bundle; renaming it to the lookup name keeps later ContainerByName calls
		// finding it.
		if (OT.ContainerByName (charactersOTName) == null) {
			//instantiate container and container palette
			GameObject ptrContainer_VIPRoomCharacters = Utility.instantiateGameObjectFormBundle (BundleDownloader.BUNDLEID.VIP_ROOMS, 
			                                                                                    charactersOTName);
			m_Container = ptrContainer_VIPRoomCharacters.GetComponent<OTSpriteAtlasCocos2D> ();
		} else {
			m_Container = OT.ContainerByName(charactersOTName) as OTSpriteAtlasCocos2D;
		}
		m_Container.name = charactersOTName;
		//instantiate container animation and asiigns the container properly
		m_Animation = OT.AnimationByName(charactersOTAnim);
		if(m_Animation == null)
		{
			GameObject ptrCharactersAnimation = Utility.instantiateGameObjectFormBundle (BundleDownloader.BUNDLEID.VIP_ROOMS,
			                                                                             charactersOTAnim);
			m_Animation = ptrCharactersAnimation.GetComponent<OTAnimation>();
            m_Animation.name = charactersOTAnim;
		}
		
		
		// Every frameset is pointed at the container just resolved, whether the animation was
		// found or newly created.
		for (int i =0; i<m_Animation.framesets.Length; ++i)
		{
			m_Animation.framesets[i].container = m_Container;
		}
		
		//Background container and animation assets
		if (OT.ContainerByName (backgroundOTName) == null) {
			
			GameObject ptrContainer_VIPRoomBg = Utility.instantiateGameObjectFormBundle (BundleDownloader.BUNDLEID.VIP_ROOMS, 
			                                                                             backgroundOTName);
			m_Container1 = ptrContainer_VIPRoomBg.GetComponent<OTSpriteAtlasCocos2D> ();
		} else {
			m_Container1 = OT.ContainerByName(backgroundOTName) as OTSpriteAtlasCocos2D;
		}
		m_Container1.name = backgroundOTName;
		
		//instantiate container animation and asiigns the container properly
		m_Animation1 = OT.AnimationByName(backgroundOTAnim);
		if(m_Animation1 == null)
		{
			GameObject ptrBgAnimation = Utility.instantiateGameObjectFormBundle (BundleDownloader.BUNDLEID.VIP_ROOMS,
			                                                                     backgroundOTAnim);
			m_Animation1 = ptrBgAnimation.GetComponent<OTAnimation>();
            m_Animation1.name = backgroundOTAnim;
		}
		
		
		for (int i =0; i<m_Animation1.framesets.Length; ++i)
		{
			m_Animation1.framesets[i].container = m_Container1;
		}
		
		OT.RuntimeCreationMode (false);
		
	}
	
	/// <summary>
	/// Unloading all OT assets of the VIP rooom.
	/// </summary>
	public void unloadVIPRoomAssets ()
	{
		// Each field is checked on its own and nulled afterwards, so a repeat call or a partly
		// loaded room is handled; each texture is unloaded before its container is destroyed,
		// while it can still be reached.
		Debug.Log ("Unloading......");
		
		if (m_Container != null) {
			Resources.UnloadAsset (m_Container.texture);
			
			OT.DestroyContainer (m_Container);
			m_Container = null;
		}
		
		if (m_Animation != null) {
			OT.DestroyAnimation (m_Animation);
			m_Animation = null;
		}
		
		if (m_Container1 != null) {
			Resources.UnloadAsset (m_Container1.texture);
			
			OT.DestroyContainer (m_Container1);
			m_Container1 = null;
		}
		
		if (m_Animation1 != null) {
			OT.DestroyAnimation (m_Animation1);
			m_Animation1 = null;
		}
	}
	
	/// <summary>
	/// Subscribes to the three asset events and is paired with UnRegisterEvents through OnEnable
	/// and OnDisable.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_LOAD_FEDERATION_EMABCY_OT_ASSETS,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_LOAD_TREXILIAN_CANTINA_OT_ASSETS,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOAD_VIP_ROOM_OT_ASSETS,this);
	}
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_LOAD_FEDERATION_EMABCY_OT_ASSETS,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_LOAD_TREXILIAN_CANTINA_OT_ASSETS,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOAD_VIP_ROOM_OT_ASSETS,this);
	}
	
	#region IEventListener implementation
	public void Event_Handler_Callback (EventId type, object data)
	{
		switch(type)
		{
		case EventId.EVENT_LOAD_FEDERATION_EMABCY_OT_ASSETS:
			// Event data is the room key, e.g. ABC, expanded to the same four asset names that
			// OnClickFederationEmbassy uses; null data throws here.
			loadVipRoomOTAssets(data.ToString() + "_charactersContainer", data.ToString() + "_charactersAnimations",data.ToString() + "_bgContainer", data.ToString() + "_bgAnimations");
			break;
		case EventId.EVENT_LOAD_TREXILIAN_CANTINA_OT_ASSETS:
			// The cantina uses fixed asset names instead of a room key.
			loadVipRoomOTAssets("cantinaCharacters","cantinaCharactersAnim","Cantina","cantina_animations");
			break;
		case EventId.EVENT_UNLOAD_VIP_ROOM_OT_ASSETS:
			unloadVIPRoomAssets();
			break;
		}
	}
	#endregion
}
