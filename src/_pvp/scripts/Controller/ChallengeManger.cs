/*
 * Loads the PvP challenge list from the server and builds the challenge selection screen from it.
 * It also opens a chosen challenge's map of systems, starts AI battles against each system's
 * decks, and reports completed challenges back to the server. A lazily created singleton drives it
 * all. Init starts GetTimefromServer, which chains into processServerRequestForChallengeList and
 * ParseChallengeList; those build the cells that Update and Updatechallengestatus refresh.
 * Selection then runs ChallengeSelected, Movetosystem, Systemselected, Setstory and
 * StartSystemCombat, and after each fight BattleEnded updates progress and may start
 * joinTournament and updateTournamentScore. The class is created with new and is not a component,
 * so every coroutine runs through PVP_MainDriver.StartExternalCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;
/// <summary>
/// Singleton that listens for the challenge-closed event; _Destroy unregisters it and clears the
/// static instance so the next GetSharedInstance starts fresh.
/// </summary>
public class ChallengeManger :IEventListener {
	/// <summary>
	/// Set lazily by GetSharedInstance and reset to null by _Destroy.
	/// </summary>
	public 	static ChallengeManger m_Instance;
	/// <summary>
	/// Server time read from "cts" in GetTimefromServer; Updateallchallenges adds each timer's
	/// elapsed seconds to it, and _Destroy resets it to 0.
	/// </summary>
	public  int ServerTimerStamp;
	public Challenge selectedchallenge;
	public QuadrantSystemInfo selectedsystem;
	/// <summary>
	/// System code saved by Systemselected so that Setstory, which runs from a bundle-load callback
	/// with no arguments, can look the system up again.
	/// </summary>
	private  string _code="";
	public  List<Challenge> m_Challenges = new List<Challenge>();
	public Lives LivesManger;
	/// <summary>
	/// One label per built challenge cell, added in the same order the cells are built in
	/// ParseChallengeList; Update depends on that order to pair labels with challenges.
	/// </summary>
	public List<UILabel> TimerLables = new List<UILabel>();
	/// <summary>
	/// Story popup currently shown, kept so that Removestory and StartSystemCombat can destroy it.
	/// </summary>
	private GameObject storypop;
	/// <summary>
	/// Whole seconds of Time.time when the server time request started; subtracted from the current
	/// Time.time to find how long ago savedservertime was valid.
	/// </summary>
	public  int currenttime=0;
	/// <summary>
	/// Copy of the server timestamp used with currenttime to estimate the present server time, e.g.
	/// 1000 + (80 - 50) = 1030 seconds.
	/// </summary>
	public  int savedservertime;
	/// <summary>
	/// Time.time when StartSystemCombat began the fight; BattleEnded subtracts it to get the battle
	/// duration.
	/// </summary>
	public float Battlestartime;
	/// <summary>
	/// VIP stand sprite atlas, kept so that _Destroy can unload its texture and destroy the
	/// container.
	/// </summary>
	public OTSpriteAtlasCocos2D  m_Container;
	
	/// <summary>
	/// Creates the instance on first use; after _Destroy has cleared m_Instance, the next call
	/// builds a new, empty manager.
	/// </summary>
	public static ChallengeManger GetSharedInstance(){
		if (m_Instance == null) {
			m_Instance=new ChallengeManger();		
		}
		return m_Instance;
	}
	/// <summary>
	/// Does nothing unless the PvP user data contains "playerDetails"; otherwise it starts the
	/// server time request that begins the whole loading chain.
	/// </summary>
	public void Init(){
		if (!SessionManager.SharedInstance().GetPvPUserData().Contains("playerDetails")) {
			return;		
		}
		// The driver runs the coroutine because this class has no MonoBehaviour of its own to run
		// it.
		PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(GetTimefromServer());    
		
	}
	/// <summary>
	/// In challenge mode, replaces any earlier "challengebg" child of the deck creation screen with
	/// a new sprite built from the selected challenge's code plus "_2", and hands the new object to
	/// the driver.
	/// </summary>
	private void Loadbackground(){
		if (PVP_MainDriver.ChallengeMode) {
			// Removing the old background first keeps repeated calls from Movetosystem and
			// Setstory from stacking copies.
			if (PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("challengebg")) {
				UnityEngine.Object.Destroy (PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("challengebg").gameObject);
			}
			GameObject bgobject=new GameObject();
			SpriteRenderer renderer= bgobject.AddComponent<SpriteRenderer>();
			renderer.sprite = Utility.instantiateGameObjectFormBundle (BundleDownloader.BUNDLEID.PVP_CHALLENGE_DATA, ChallengeManger.GetSharedInstance().selectedchallenge.code + "_2", 0, 1f);
			// A negative sorting order draws this sprite behind renderers that use the default
			// order of 0.
			renderer.sortingOrder= -2;
			NGUITools.SetLayer (bgobject, 0);
			bgobject.name="challengebg";
			bgobject.transform.parent=PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform;
			bgobject.transform.localPosition=new Vector3(1704979f,978999f, 0.0f);
			bgobject.transform.localScale= new Vector3(3306.801f,3306.801f, 0);
			// The driver keeps its own reference to the background object.
			PVP_MainDriver.GetSharedInstance ().challengebackground = bgobject;
		}
	}
	/// <summary>
	/// Refreshes the countdown text of every built challenge cell while the selection screen is
	/// showing, and does nothing in any other UI state.
	/// </summary>
	public void Update(){
		if (PVP_UIController.GetSharedInstance().GetState()==PVP_UIController.EUIState.ChallengeSelection) {
			// i walks every challenge while k advances only for challenges with a cell, e.g.
			// challenges A (cell), B (no cell), C (cell) write to labels 0 and 1; the loop stops
			// when either list runs out.
			for (int i = 0, k = 0; i < m_Challenges.Count && k < TimerLables.Count; i++) {
				if (m_Challenges [i].cell == null)
					continue;
				// A challenge with a cell but no timer is logged, yet k still advances, so the
				// next challenge keeps its own label.
				if (m_Challenges [i].Duratiom!=null) {
					TimerLables [k].text = m_Challenges [i].Duratiom.GetFormatTime ();
				}else{
					Debug.LogError("null timer ="+m_Challenges[i].ID);
				}
				k++;
			}
		}
	}
	
	public void RegisterEvents() {
		EventHandler.SharedInstance( ).AddListener( EventId.EVENT_PVP_CHALLENGECLOSED, this ); 
		
	}
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance( ).RemoveListener( EventId.EVENT_PVP_CHALLENGECLOSED,this );
	}
	/// <summary>
	/// Reads the server time, then always goes on to request the challenge list and set up the
	/// selection screen and lives, even after a failure. On failure it shows the no-network popup
	/// and leaves ServerTimerStamp unchanged.
	/// </summary>
	IEnumerator GetTimefromServer() {
		// Taken before the request, so the server time is treated as valid from this moment.
		currenttime = (int)Time.time;
		PVP_UIController.GetSharedInstance().LoadingStatus(true);
		// The random p value gives every request its own query string.
		string url= DownloadContentManager.getInstance().getSKServer(false) + "/ts.json?p=" + UnityEngine.Random.value ;
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null) {
			Debug.Log(" There is some problem  data ");
			CreatePopup(Const.NO_NETWORK_ALERT_TITLE,Const.NO_NETWORK_ALERT_MESSAGE);
		} else if (isSuccess (www.text)) {
			JSONNode node = JSONResult.Parse(www.text);
			// SimpleJSON's ToString wraps a string value in double quotes, so they are trimmed off
			// before int.Parse.
			char[] trimChar = {'"'};
			ServerTimerStamp =int.Parse(node["cts"].ToString().Trim(trimChar)); 
			savedservertime=ServerTimerStamp;
			
		} else {
			Debug.Log("There is some problem in  data ");
			CreatePopup(Const.NO_NETWORK_ALERT_TITLE,Const.NO_NETWORK_ALERT_MESSAGE);
		}
		// The challenge list request starts here whether or not the time request succeeded.
		PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(processServerRequestForChallengeList());
		RegisterEvents();
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ChallengeSelection);
		ShipSelection.GetsharedInstance().PopulateShipSelectionScreen();
		PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("FindMatch").gameObject.SetActive(false);
		// Lives comes from the driver's GameObject, so that object must carry a Lives component
		// before this line runs.
		LivesManger=PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<Lives>();
		LivesManger.StartLifes ();
		LivesManger.SetLifeslots ();
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_CHALLENGE_DATA,null);
		LivesManger.SetLives ();
		www.Dispose();
	}
	/// <summary>
	/// Shows a one-button popup whose OK calls the driver's Challengeclosed. It saves the current
	/// first device-back handler into Backevent before adding the close delegate, and turns off the
	/// loading indicator.
	/// </summary>
	public void CreatePopup(string Header,string Message){
		EventDelegate closebutton=new EventDelegate(PVP_MainDriver.GetSharedInstance(),"Challengeclosed");
		PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1",Header, "",Message,"","OK",closebutton,null,"",0);
		// Only the first onClick delegate is kept, and only when there is one.
		if (UIController.GetSharedInstance ().m_ptrdeviceBackbutton.GetComponent<UIButton> ().onClick.Count > 0) {
			PVP_MainDriver.GetSharedInstance ().Backevent =UIController.GetSharedInstance ().m_ptrdeviceBackbutton.GetComponent<UIButton> ().onClick [0];
		}
		// The device back button now also fires the close action.
		UIController.GetSharedInstance ().AddDeviceBackbuttondelegate (closebutton);
		PVP_UIController.GetSharedInstance().Loading.SetActive(false);
	}
	/// <summary>
	/// Fetches the tournament list and, on a success status, parses it in a separate coroutine; a
	/// transport error or a non-success status shows the no-network popup.
	/// </summary>
	IEnumerator processServerRequestForChallengeList()
	{
		string url= DownloadContentManager.getInstance().getSKServer(false) +  "/tournaments/list.json?timecheck=0&" +"p=" + UnityEngine.Random.value;
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null) {
			Debug.Log(" There is some problem  data ");
			CreatePopup(Const.NO_NETWORK_ALERT_TITLE,Const.NO_NETWORK_ALERT_MESSAGE);
		} else if (isSuccess (www.text)) {
			// The parse runs as its own coroutine so it can finish after this request's WWW is
			// disposed.
			PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(ParseChallengeList (www.text));
		} else {
			Debug.Log("There is some problem in  data ");
			CreatePopup(Const.NO_NETWORK_ALERT_TITLE,Const.NO_NETWORK_ALERT_MESSAGE);
		}
		www.Dispose();
	}
	/// <summary>
	/// Returns true only when the JSON has a "status" field equal to "success"; unparsable text or
	/// a missing field gives false.
	/// </summary>
	private bool isSuccess(string status)
	{
		JSONNode node = JSONResult.Parse (status);
		if (node != null && node  ["status"] != null) {
			return node  ["status"].Value.Equals("success");
		} else {
			return false;
		}
	}
	/// <summary>
	/// Returns true only when "errorDescription" equals "Duplicate User Entry"; joinTournament
	/// treats that reply as a success.
	/// </summary>
	private bool isDuplicateuser(string status)
	{
		JSONNode node = JSONResult.Parse (status);
		if (node != null && node ["errorDescription"] != null) {
			return node ["errorDescription"].Value.Equals("Duplicate User Entry");
		} else {
			return false;
		}
	}
	/// <summary>
	/// Reads list.single from the response, makes a Challenge for every entry of event type 1 or 3
	/// that has an associated challenge, and builds a UI cell with rewards, click handler, header
	/// tab and system path for each available one. Afterwards it reposition the grid, clears the
	/// loading indicator and retries pending score uploads.
	/// </summary>
	public IEnumerator ParseChallengeList(string data)
	{
		int visitedTournament = PlayerPrefs.GetInt ( "visitedTournament",0 );
		JSONNode node = JSONResult.Parse( data);
		// Expects the shape { "list": { "single": [ ... ] } }.
		var Node   = node["list"].AsObject;
		var ChallengeList =Node ["single"].AsArray;
		var tournamentCount=0;
		for (int i=0; i<ChallengeList.Count; i++) {
			JSONNode Objects =ChallengeList[i];
			// Only event types "1" and "3" are read; every other entry is skipped entirely.
			if( (Objects [ "eventType" ].Value.ToString()) == "1"  || (Objects ["eventType"].Value.ToString()) == "3")
			{
				Hashtable ChallengeDetails = new Hashtable ();
				ChallengeDetails.Add("tournamentName",Objects["tournamentName"].Value.ToString());
				ChallengeDetails.Add("startDate",Objects["startDate"].Value.ToString());
				ChallengeDetails.Add("endDate",Objects["endDate"].Value.ToString());
				ChallengeDetails.Add("rewards",Objects["rewards"].Value.ToString());
				ChallengeDetails.Add("tid",Objects["tid"].Value.ToString());
				ChallengeDetails.Add("eventDuration",Objects["eventDuration"].Value.ToString());
				ChallengeDetails.Add("eventType",Objects["eventType"].Value.ToString());
				ChallengeDetails.Add("code",Objects ["code"].Value.ToString());
				var images =Objects ["images"].AsArray;
				ArrayList _images = new ArrayList ();
				for (int j=0; j<images.Count; j++) {
					_images.Add(images[j]["path"].Value.ToString());
				}
				ChallengeDetails.Add("images",_images);
				ChallengeDetails.Add("associatedChallenge",Objects["associatedChallenge"].Value.ToString());
				// A Challenge is made only when the associatedChallenge text is longer than two
				// characters, so an empty or two-character value produces no Challenge.
				if(ChallengeDetails["associatedChallenge"].ToString().Length>2){
					Challenge _Challenge=new Challenge(ChallengeDetails);
					m_Challenges.Add(_Challenge);
				}
				
				int tournamentType = int.Parse( ChallengeDetails["eventType"].ToString() );
				int currentTournamentID= int.Parse(ChallengeDetails["tid"].ToString() );
				// Every entry of type 1 or 3 counts as a running tournament, even one that
				// produced no Challenge above; TournamentIDLastCount ends up holding the number of
				// such entries.
				if(tournamentType == 1 || tournamentType==3)
				{
					SocialConnect.SharedInstance ().isTournamentRunning = true;
					PlayerPrefs.SetInt ( "visitedTournament",1);
					tournamentCount++;
					PlayerPrefs.SetInt ( "visitedTournament",1);
					PlayerPrefs.SetInt ( "TournamentIDLastCount",tournamentCount);
				}
			}
		}
		PVP_UIController.GetSharedInstance ().ChallengeTab.transform.FindChild("NotAvailable").GetComponent<UILabel>().text = "";
		// visitedTournament is reset only when no tournament has been flagged as running.
		if(!SocialConnect.SharedInstance().isTournamentRunning)
		{
			PlayerPrefs.SetInt ( "visitedTournament",0);
		}
		// With no challenges at all, the else branch shows the coming-soon text and stops early.
		if (m_Challenges.Count > 0) {
			for (int i=0; i<m_Challenges.Count; i++) {
				// Unavailable challenges get no cell, so Update and Updatechallengestatus pass
				// over them.
				if(!m_Challenges[i].Isavailable)
					continue;
				// Expired default events are hidden; an expired non-default event still gets a
				// cell and shows "Expired".
				if (m_Challenges [i].defaultEvent && m_Challenges[i].Currentstatus == Challenstatus.Expired) {
					continue;		
				}
				// Each cell is parented into the challenge tab's grid, which Reposition lays out
				// after the loop.
				var challengecell = (GameObject) UnityEngine.Object.Instantiate(Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath +"Prefabs/ChallengeCell", typeof(GameObject)));
				challengecell.transform.parent=PVP_UIController.GetSharedInstance().ChallengeTab.transform.FindChild("Scrollview/Grid");
				challengecell.transform.localScale = Vector3.one;
				challengecell.transform.localScale=Setsize(challengecell);
				challengecell.transform.FindChild("Name").GetComponent<UILabel>().text=m_Challenges[i].label;
				// Added in step with the cell assignment a few lines below, which keeps the label
				// order that Update relies on.
				TimerLables.Add(challengecell.transform.FindChild("Time_left_Text/Numbers_Text").GetComponent<UILabel>());
				challengecell.transform.FindChild("qualification").GetComponent<UILabel>().text="Ships upto battle group "+m_Challenges[i].RecommendedBattlegroup+" allowed";
				// Holder named by the challenge ID under Subsystems; Movetosystem and
				// Createpathforsystems find it by the path "Subsystems/" plus that ID.
				var subtask = new GameObject();
				subtask.name=m_Challenges[i].ID;
				subtask.transform.parent= PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Subsystems").transform; 
				subtask.transform.localPosition = Vector3.zero; 
				subtask.transform.localScale = Vector3.one;
				m_Challenges[i].cell=challengecell;
				if(i>0)
				{
					subtask.SetActive(false);
				}
				// One Reward prefab per ship reward, showing the ship's "_5" image from the ships
				// bundle and the ship's label.
				for (int j=0; j < m_Challenges[i].shipsReward.Count; j++) {
					var Reward = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/Reward", typeof(GameObject)));
					Reward.transform.parent=challengecell.transform.FindChild("RewardGrid").transform;
					Reward.transform.localScale=new Vector3(0.4f,0.4f,0.4f);
					Reward.transform.localScale=Setsize(Reward);
					

					ShipsInfo rewardship=new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode( m_Challenges[i].shipsReward[j]),false);
					// imageLinkCode, when set, replaces the ship code as the image name.
					string shipCode = rewardship.code + "_5";
					if( !string.IsNullOrEmpty( rewardship.imageLinkCode ) )
						shipCode = rewardship.imageLinkCode + "_5";
					
					UITexture shipImage = Reward.transform.FindChild("Texture").GetComponent<UITexture>();
					shipImage.mainTexture  = Utility.getTextureFromBundle( BundleDownloader.BUNDLEID.PVP_SHIPSINFO, shipCode);
					
					// The texture is shown at its size divided by 0.35, or by 0.3 when that would
					// be under 160 wide. For example, a 50-pixel texture gives 142, so it uses 0.3
					// and becomes 166; a 70-pixel texture gives 200 and keeps 0.35.
					float offset = 0.35f;
					int width = (int)(shipImage.mainTexture.width / offset);
					if( width < 160 )
						offset = 0.3f;
					
					shipImage.width = (int)(shipImage.mainTexture.width / offset);
					shipImage.height = (int)(shipImage.mainTexture.height / offset);
					Reward.transform.FindChild("Text_Count").GetComponent<UILabel>().text=rewardship.label;
				}
				// Officer rewards show a copy of the officer's avatar object rather than a
				// texture.
				for (int j=0; j < m_Challenges[i].officersReward.Count; j++) {
					var Reward = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/Reward", typeof(GameObject)));
					Reward.transform.parent=challengecell.transform.FindChild("RewardGrid").transform;
					Reward.transform.localScale=new Vector3(0.4f,0.4f,0.4f);
					Reward.transform.localScale=Setsize(Reward);
					Avatar _avatar=CharacterControl.SharedInstance().InitAvatar(m_Challenges[i].officersReward[j],true);
					// The avatar is moved to the NGUI layer just long enough to clone it, so the
					// clone starts on that layer; then the original layer is restored and the
					// source avatar is hidden.
					LayerMask layer =_avatar.GetAvatarGameObject().layer;
					_avatar.ChangeAvatarLayer(_avatar.GetAvatarGameObject().transform,LayerMask.NameToLayer("NGUI"));
					var icon = (GameObject)UnityEngine.Object.Instantiate(_avatar.GetAvatarGameObject());
					_avatar.ChangeAvatarLayer(_avatar.GetAvatarGameObject().transform,layer);
					_avatar.GetAvatarGameObject().SetActive(false);
					if (icon.GetComponent<OTAnimatingSprite>()!=null) {
						icon.GetComponent<OTAnimatingSprite>()._size=new Vector3(300,300,1);
					}else{
						icon.transform.localScale=new Vector3(220,220,2);
					}
					// The clone's BoxCollider is destroyed, so the only collider left on the cell
					// is its own.
					UnityEngine.Object.Destroy(icon.GetComponent<BoxCollider>());
					icon.layer = LayerMask.NameToLayer("NGUI");
					icon.name="Officer";
					icon.transform.parent=Reward.transform;
					icon.SetActive(true);
					if (icon.GetComponent<SpriteRenderer>()!=null) {
						icon.GetComponent<SpriteRenderer>().sortingLayerName="UI";
					}
					icon.transform.localScale=new Vector3(3,3,3);
					icon.transform.localPosition=new Vector3(0,0,-25);
					Reward.transform.Find("Text_Count").GetComponent<UILabel>().text=_avatar.GetOfficerInfo().label;
				}
				// VIP rewards all share one "VIPStand" sprite container, found by name or created
				// from a prefab on first use.
				for (int j=0; j<m_Challenges[i].vipReward.Count; j++) {
					var Reward = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/Reward", typeof(GameObject)));
					Reward.transform.parent=challengecell.transform.FindChild("RewardGrid").transform;
					Reward.transform.localScale=new Vector3(0.4f,0.4f,0.4f);
					Reward.transform.localScale=Setsize(Reward);
					OfficerInfo unlockedVIP=new OfficerInfo( HashTableRetrieval.GetHashTableFromStringCode(m_Challenges[i].vipReward[j]));
					// Runtime creation mode is switched on only around creating or fetching the
					// container.
					OT.RuntimeCreationMode (true);
					if (OT.ContainerByName("VIPStand") == null){
						GameObject container=(GameObject) UnityEngine.Object.Instantiate(Resources.Load("Exploration/Prefabs/VIPStand", typeof(GameObject)));
						// Kept in m_Container so _Destroy can unload the atlas texture later.
						m_Container = container.GetComponent<OTSpriteAtlasCocos2D>();
					}else{
						m_Container =  OT.ContainerByName("VIPStand") as OTSpriteAtlasCocos2D;
					}
					m_Container.name="VIPStand";
					OT.RuntimeCreationMode (false);
					GameObject icon = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Avatars/Prefabs/VIPStand", typeof(GameObject)));
					// The avatar's frame is used when the atlas has it (GetFrameIndex returns
					// something other than -1); otherwise the frame name is built from the VIP's
					// own code.
					if(unlockedVIP.avatarInfo != null && OT.ContainerByName("VIPStand").GetFrameIndex( unlockedVIP.avatarInfo.code + "_o637_0" )!=-1){
						icon.transform.GetChild(0).GetComponent<OTSprite>().frameName=unlockedVIP.avatarInfo.code+"_o637_0";
					}else{
						icon.transform.GetChild(0).GetComponent<OTSprite>().frameName=unlockedVIP.code+"_o637_0";
					}
					icon.transform.GetChild(0).gameObject.layer=LayerMask.NameToLayer("NGUI");
					if (icon.GetComponent<OTAnimatingSprite>()!=null) {
						icon.GetComponent<OTAnimatingSprite>()._size=new Vector3(300,300,1);
					}else{
						icon.transform.localScale=new Vector3(220,220,2);
					}
					UnityEngine.Object.Destroy(icon.GetComponent<BoxCollider>());
					icon.layer = LayerMask.NameToLayer("NGUI");
					icon.name="VIP";
					icon.transform.parent=Reward.transform;
					icon.SetActive(true);
					if (icon.GetComponent<SpriteRenderer>()!=null) {
						icon.GetComponent<SpriteRenderer>().sortingLayerName="UI";
					}
					icon.transform.localScale=new Vector3(3,3,3);
					icon.transform.localPosition=new Vector3(0,0,-25);
					Reward.transform.Find("Text_Count").GetComponent<UILabel>().text=unlockedVIP.label;
				}
				// Runs after the reward icons are built, so the status switch can hide or show the
				// finished RewardGrid.
				Updatechallengestatus(m_Challenges[i]);
				// Seeds session progress for each system of the challenge with 0.
				for (int j=0; j < m_Challenges[i].Systems.Count; j++) {
					SessionManager.m_Instance.AddchallengeData(m_Challenges[i].ID,m_Challenges[i].Systems[j].code,0);
				}
				// Clicking the cell calls the driver's OnclickChallenge with the challenge ID as
				// its parameter.
				EventDelegate m_ptrClickdelgate=new EventDelegate(PVP_MainDriver.GetSharedInstance(),"OnclickChallenge");
				m_ptrClickdelgate.parameters[0].value=m_Challenges[i].ID;
				challengecell.GetComponent<UIButton>().onClick.Add(m_ptrClickdelgate);
				challengecell.transform.FindChild("RewardGrid").GetComponent<UIGrid>().Reposition();
				// The badge count is shown only when it is above zero; otherwise the plain label
				// is shown without its sprite.
				if (m_Challenges[i]._costRewards.badges>0) {
					challengecell.transform.FindChild("Rewards_Text").GetComponent<UILabel>().text="REWARDS +"+m_Challenges[i]._costRewards.badges;	
				}else{
					challengecell.transform.FindChild("Rewards_Text").GetComponent<UILabel>().text="REWARDS";
					challengecell.transform.FindChild("Rewards_Text/Sprite").gameObject.SetActive(false);	
				}
				
				
				// Optional header tab from the bundle named by Customcode; when the bundle has no
				// such object, the cell is left without one.
				var Tab = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_CHALLENGE_DATA, m_Challenges[i].Customcode);
				if (Tab!=null) {
					Tab.transform.parent=challengecell.transform;
					Tab.transform.localScale=Vector3.one;
					Tab.transform.localPosition=new Vector3(0,70f,0);
					NGUITools.SetLayer(Tab,13);
				}
				// Set on each pass, so after the loop the background shows the "_3" texture of the
				// last challenge given a cell.
				PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("BG").gameObject.GetComponent<UITexture> ().mainTexture = Utility.getTextureFromBundle (BundleDownloader.BUNDLEID.PVP_CHALLENGE_DATA, m_Challenges [i].code + "_3");
				// Builds the path markers for this challenge inside the holder created above.
				Createpathforsystems(m_Challenges[i]);
			}
			// Every challenge may have been skipped as unavailable or expired, leaving the grid
			// empty.
			if(PVP_UIController.GetSharedInstance ().ChallengeTab.transform.FindChild("Scrollview/Grid").transform.childCount<=0)
			{
				PVP_UIController.GetSharedInstance ().ChallengeTab.transform.FindChild("NotAvailable").GetComponent<UILabel>().text = "New events Coming Soon.";
			
			}
			
			PVP_UIController.GetSharedInstance ().ChallengeTab.transform.FindChild("Scrollview/Grid").GetComponent<UIGrid>().Reposition();
			// Reached only when at least one challenge exists; pending score uploads are retried
			// after the list is shown.
			PVP_UIController.GetSharedInstance().LoadingStatus(false);
			Checkuserdatastaus();
		} else {
			PVP_UIController.GetSharedInstance ().ChallengeTab.transform.FindChild("NotAvailable").GetComponent<UILabel>().text = "New events Coming Soon.";
			yield break;
		}
		yield return null;
	}
	
	/// <summary>
	/// Sets a cell's labels, timer and visible parts to match the challenge's Currentstatus;
	/// unavailable challenges and those without a cell are left alone.
	/// </summary>
	private void Updatechallengestatus(Challenge _challenge){
		if (!_challenge.Isavailable) {
			return;		
		}
		var challengecell = _challenge.cell;
		if(challengecell ==null)
		{
			return;
		}
		// Statuses not listed here leave the cell unchanged.
		switch(_challenge.Currentstatus)
		{
		// Upcoming challenges count down to StartDate; the rewards, enter button and qualification
		// text stay hidden until they start.
		case  Challenstatus.Startsin:
			challengecell.transform.FindChild("Status").GetComponent<UILabel>().text ="STARTS IN";
			challengecell.transform.FindChild("RewardGrid").gameObject.SetActive(false);
			challengecell.transform.FindChild("Time_left_Text").GetComponent<UILabel>().text ="";
			_challenge.Settimer(_challenge.StartDate);
			challengecell.transform.FindChild("Time_left_Text/Numbers_Text").transform.localPosition =new Vector3(-138.5f,-247.35f,0);
			challengecell.transform.FindChild("Rewards_Text").gameObject.SetActive(false);
			challengecell.transform.FindChild("Enter").gameObject.SetActive(false);
			challengecell.transform.FindChild ("qualification").gameObject.SetActive (false);
			break;
		// Running challenges count down to EndDate and show every part of the cell.
		case  Challenstatus.Started:
			challengecell.transform.FindChild("Time_left_Text").GetComponent<UILabel>().text ="Time left";
			challengecell.transform.FindChild("Status").GetComponent<UILabel>().text ="";		
			// With an EndDate of 0 or less, no timer is set.
			if (_challenge.EndDate > 0)
				_challenge.Settimer(_challenge.EndDate);
			challengecell.transform.FindChild("Enter").gameObject.SetActive(true);
			challengecell.transform.FindChild ("qualification").gameObject.SetActive (true);
			challengecell.transform.FindChild("Time_left_Text").gameObject.SetActive (true);
			challengecell.transform.FindChild("Rewards_Text").gameObject.SetActive (true);
			challengecell.transform.FindChild("RewardGrid").gameObject.SetActive(true);
			challengecell.transform.FindChild("Time_left_Text/Numbers_Text").transform.localPosition =new Vector3(0,-43,0);
			break;
		// Expired challenges show only their status text.
		case  Challenstatus.Expired:
			challengecell.transform.FindChild("Time_left_Text").GetComponent<UILabel>().text ="";
			challengecell.transform.FindChild("Status").GetComponent<UILabel>().text ="Expired";		
			challengecell.transform.FindChild("RewardGrid").gameObject.SetActive(false);
			challengecell.transform.FindChild("Enter").gameObject.SetActive(false);
			challengecell.transform.FindChild ("qualification").gameObject.SetActive (false);
			challengecell.transform.FindChild("Rewards_Text").gameObject.SetActive(false);
			break;
		case  Challenstatus.Completed:
			challengecell.transform.FindChild("Status").GetComponent<UILabel>().text ="COMPLETED";
			challengecell.transform.FindChild("RewardGrid").gameObject.SetActive(false);
			challengecell.transform.FindChild("Enter").gameObject.SetActive(false);
			challengecell.transform.FindChild ("qualification").gameObject.SetActive (false);
			challengecell.transform.FindChild("Time_left_Text").gameObject.SetActive (false);
			challengecell.transform.FindChild("Rewards_Text").gameObject.SetActive (false);
			break;
		case  Challenstatus.CommingSoon:
			challengecell.transform.FindChild("Status").GetComponent<UILabel>().text ="COMING SOON";
			challengecell.transform.FindChild("RewardGrid").gameObject.SetActive(false);
			challengecell.transform.FindChild("Enter").gameObject.SetActive(false);
			challengecell.transform.FindChild ("qualification").gameObject.SetActive (false);
			challengecell.transform.FindChild("Time_left_Text").gameObject.SetActive (false);
			challengecell.transform.FindChild("Rewards_Text").gameObject.SetActive (false);
			break;
		// Default status shows rewards and the enter button but hides the time-left text.
		case  Challenstatus.Default:
			challengecell.transform.FindChild("Status").GetComponent<UILabel>().text ="";
			challengecell.transform.FindChild("RewardGrid").gameObject.SetActive(true);
			challengecell.transform.FindChild("Enter").gameObject.SetActive(true);
			challengecell.transform.FindChild ("qualification").gameObject.SetActive (true);
			challengecell.transform.FindChild("Time_left_Text").gameObject.SetActive (false);
			challengecell.transform.FindChild("Rewards_Text").gameObject.SetActive (true);
			break;
		}
	}
	/// <summary>
	/// Opens the challenge with the given ID. Expired, completed and not-yet-started challenges
	/// ignore the click, an unread story is shown first, and otherwise the system map opens at
	/// once.
	/// </summary>
	public void ChallengeSelected(string code)
	{
		selectedchallenge = m_Challenges.Find(x => x.ID == code);
		// Only these three statuses block the click.
		if (selectedchallenge.Currentstatus == Challenstatus.Expired	|| selectedchallenge.Currentstatus==Challenstatus.Completed || selectedchallenge.Currentstatus == Challenstatus.Startsin) {
			return;
		}
		// Once ChallengeAccepted marks the story as read, later clicks go straight to
		// Movetosystem.
		if(!SessionManager.SharedInstance ().IsReadchallengeStory(selectedchallenge.ID))
		{
			Showchallengestory(true);
			return;
		}
		Movetosystem ();
	}
	/// <summary>
	/// Shows the selected challenge's system map. Planet buttons are built only on the first visit;
	/// after that, the deck is reloaded from the session and the progress counts are refreshed.
	/// </summary>
	public void  Movetosystem()
	{
		// Switches to the task selection state and removes any open story popup.
		Removestory (true);
		GameObject Sys = PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Subsystems").gameObject;
		foreach (Transform child in Sys.transform) {
			child.gameObject.SetActive(false);
		}
		// Only the selected challenge's holder stays active; all the others were hidden just
		// above.
		PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Subsystems/"+selectedchallenge.ID).gameObject.SetActive(true);
		PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("BG").gameObject.GetComponent<UITexture> ().mainTexture = Utility.getTextureFromBundle (BundleDownloader.BUNDLEID.PVP_CHALLENGE_DATA, selectedchallenge.code + "_2");
		// systemsloaded stops the planets from being built twice when the map is reopened.
		if (!selectedchallenge.systemsloaded) {
			for (int i=0; i<selectedchallenge.Systems.Count; i++) {
				GameObject PlanetObject = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("PVP/Prefabs/ChallengeTask", typeof(GameObject)));
				PlanetObject.transform.parent=PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Subsystems/"+selectedchallenge.ID).transform;
				// On exactly 4:3 screens the vertical spacing drops from 20 to 18 units. For
				// example, grid (3,4) is placed at (60,72) there and at (60,80) otherwise.
				int x = 20;
				if(Mathf.Approximately((float)Screen.width/(float)Screen.height, 1.3333334f) )
				{
					x = 18;
				}
				PlanetObject.transform.localPosition = new Vector3 (selectedchallenge.Systems[i].grid.x*20 , selectedchallenge.Systems[i].grid.y*x, 0.0f);
				PlanetObject.transform.localScale = Vector3.one;
				// The shown name is the text after the first ':', so a label such as "A:B" shows
				// "B"; the label must contain a ':'.
				string[] planetname = selectedchallenge.Systems[i].label.Split(new char[] {':'});
				PlanetObject.transform.FindChild ("Name").GetComponent<UILabel> ().text = planetname [1];
				selectedchallenge.Systems [i].obj = PlanetObject;
				PlanetObject.GetComponent<UITexture> ().mainTexture =Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_CHALLENGE_DATA, selectedchallenge.Systems [i].code+"_1");
				PlanetObject.GetComponent<UITexture>().MakePixelPerfect();
				// The count reads as completed battles over the system's deck count, e.g. "1/3".
				int totalbtle=SessionManager.m_Instance.Getcompletedtasklist(selectedchallenge.ID,selectedchallenge.Systems[i].code);
				PlanetObject.transform.FindChild("Count").GetComponent<UILabel>().text=totalbtle.ToString()+"/"+selectedchallenge.Systems[i].PVPDecks.Count;
				EventDelegate m_ptrClickdelgate=new EventDelegate(PVP_MainDriver.GetSharedInstance(),"Onselectedsystem");
				m_ptrClickdelgate.parameters[0].value=selectedchallenge.Systems[i].code;
				PlanetObject.GetComponent<UIButton>().onClick.Add(m_ptrClickdelgate);
				PlanetObject.transform.localScale=Setsize(PlanetObject);
				PlanetObject.name = selectedchallenge.Systems [i].code;
			}
			selectedchallenge.systemsloaded = true;
		}
		// The deck is cleared and reloaded from the session each time the map opens, before the
		// background and system states are refreshed.
		DeckCreationMenuAction.Removeallships ();
		DeckCreationMenuAction.LoadFromSession ();
		DeckCreationMenuAction.UpdateDeckShipDetails ();
		Loadbackground ();
		Updatesystems ();
		PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("BG").gameObject.SetActive(true);
		PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("Station").gameObject.SetActive(true);
	}
	/// <summary>
	/// Shows an image on Obj: a cached PNG from ChallengeData/&lt;id&gt;.png when one loads,
	/// otherwise a download from url, which is then applied and cached.
	/// </summary>
	public  IEnumerator SetTexure(GameObject Obj,string url,string id)
	{
		
		bool imageloaded=false;
	
		// Unity objects test as false when missing, so a failed load takes the download path.
		Texture2D texture =Utility.LoadPNG(Utility.getDataPath()+"/ChallengeData/"+id+".png");
		if(texture)
		{
			imageloaded=true;
			texture.filterMode =  FilterMode.Point;
			Obj.GetComponent<UITexture> ().mainTexture = texture;
		}
		if (!imageloaded) {
			// The using block disposes the WWW when the block ends.
			using(WWW www = new WWW(url))
			{		
				yield return www;
				// Obj may have been destroyed during the download, so the texture is applied and
				// saved only while it still exists.
				if(string.IsNullOrEmpty(www.error) && www.texture!=null){
					if(Obj==null)
					{
						yield break;	
					}
					Obj.GetComponent<UITexture> ().mainTexture = www.texture;
					SaveTextureToFile(www.texture,id);
				}
				www.Dispose();
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Writes the texture as PNG bytes to ChallengeData/&lt;Filename&gt;.png, replacing any file
	/// with that name.
	/// </summary>
	public void  SaveTextureToFile(Texture2D texture,string Filename)
	{
		// File.Exists returns false for a directory path, so checkDirectory is called on every
		// save.
		if(! System.IO.File.Exists(Utility.getDataPath()+"/ChallengeData/"))
		{
			Utility.checkDirectory(Utility.getDataPath()+"/ChallengeData/");
		}
		byte[] bytes = texture.EncodeToPNG();
		System.IO.File.WriteAllBytes(Utility.getDataPath()+"/ChallengeData/"+Filename+".png", bytes);
	}
	
	/// <summary>
	/// Returns the UI to the challenge list.
	/// </summary>
	public void Closesystems()
	{
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ChallengeSelection);
	}
	
	/// <summary>
	/// Tears the manager down after the challenge-closed event: clears the challenge and timer
	/// label lists, unregisters the listener, frees the VIP atlas, shows FindMatch again and clears
	/// the singleton.
	/// </summary>
	public void _Destroy(){
		m_Challenges.Clear();
		TimerLables.Clear();
		var Grid = PVP_UIController.GetSharedInstance().ChallengeTab.transform.FindChild("Scrollview/Grid").gameObject;
		UnRegisterEvents();
		// The container is present only if a VIP reward was built.
		if (m_Container != null) {
			Resources.UnloadAsset(m_Container.texture);
			OT.DestroyContainer(m_Container);
			m_Container = null;
		}
		// Undoes the hiding done in GetTimefromServer.
		PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("FindMatch").gameObject.SetActive(true);
		ServerTimerStamp=0;
		// The next GetSharedInstance call makes a new manager.
		m_Instance = null;
	}
	
	/// <summary>
	/// Handles a tap on a planet. Cleared systems and unavailable systems show a popup; otherwise,
	/// when the deck qualifies, the combat bundles are loaded and the story popup follows through
	/// startcombat.
	/// </summary>
	public void Systemselected(string code)
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_PlanetTapSound, 1.0f, false, 1, 0);
		selectedsystem = selectedchallenge.Systems.Find(x => x.code == code);
		int totalbattle=SessionManager.m_Instance.Getcompletedtasklist(selectedchallenge.ID,selectedsystem.code);
		// The system is cleared when completed battles reach its deck count, e.g. 3 of 3.
		if(selectedsystem.PVPDecks.Count<=totalbattle)
		{
			EventDelegate closebutton = new EventDelegate(PVP_MainDriver.GetSharedInstance(),"DestroyPopUp");
			PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1","System Cleared","","All enemies in this system have been eliminated.","","OK",closebutton,null,"",0);
			return;
		}
		// Avaiable is set by Updatesystems; only the first uncleared system of a challenge is
		// marked true there.
		if(!selectedsystem.Avaiable)
		{
			EventDelegate closebutton = new EventDelegate(PVP_MainDriver.GetSharedInstance(),"DestroyPopUp");
			PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1","Battles Pending","","Enemies still occupy the system you are on. Eliminate all of them to chart a path to this system.","","OK",closebutton,null,"",0);
			return;	
		}
		// A deck that fails the driver's check stops the flow; this method shows no message of its
		// own.
		bool valid=PVP_MainDriver.GetSharedInstance().Checkdeckqualifiedforbattle();
		if(!valid)
		{
			return;
		}
		// Saved for Setstory, because startcombat receives no arguments.
		_code=code;
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT,null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO,null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS,null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_CARDSFX,null);
		// Only this last load has a callback, startcombat.
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_GUILDS,startcombat);
	}
	/// <summary>
	/// Callback for the guild bundle load; it only opens the system story.
	/// </summary>
	private void startcombat(){
		Setstory ();
	}
	/// <summary>
	/// Starts the AI battle for the selected system: the player's ships come from the deck list,
	/// and the enemy ships from the system's deck at the index equal to the battles already
	/// completed.
	/// </summary>
	public  void StartSystemCombat()
	{
		// The story popup is removed before the battle screen appears.
		if (storypop) {
			UnityEngine.Object.Destroy(storypop);
		}
		PvPBattle.GetSharedInstance().BattleWithAi=true;
		PvPBattle.GetSharedInstance().MyTurn=true;
		PvPBattle.GetSharedInstance().Init();
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.BattleScreen);
		PvPBattle.GetSharedInstance().ShipsForBattleCreation(DeckCreationMenuAction.m_ShipsList,false,DeckCreationMenuAction.m_ShipsList.Count);
		// For example, 2 completed battles select deck index 2, the third deck; the count first
		// goes through the driver's Clampvalue with the deck count.
		int totalbattle=SessionManager.m_Instance.Getcompletedtasklist(selectedchallenge.ID,selectedsystem.code);
		totalbattle= PVP_MainDriver.Clampvalue(totalbattle,selectedsystem.PVPDecks.Count);
		PvPBattle.GetSharedInstance().ShipsForBattleCreation(selectedsystem.PVPDecks[totalbattle].assignedShips,true,selectedsystem.PVPDecks[totalbattle].assignedShips.Count);
		PvPBattle.GetSharedInstance().StartCombat();
		PvPBattle.GetSharedInstance().MyTurn=true;
		AISelectMenuAction.GetSharedInstance().m_Aidiffculty=selectedsystem.m_Aidiffculty;
		AISelectMenuAction.GetSharedInstance().SetBotprofile();
		// BattleEnded measures the battle duration from this time.
		Battlestartime = Time.time;
		Hashtable anaylytics0 = new Hashtable();
		anaylytics0.Add("Rankpoints",PVP_MainDriver.GetSharedInstance().CurrentRank.ToString());
		anaylytics0.Add("Current_level",HUDdisplay.g_icurrentLevel.ToString());
		anaylytics0.Add("Guildname",MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].label);
		anaylytics0.Add("Username",PVP_MainDriver.GetSharedInstance().Profile_Manger.GetProfileName());
		anaylytics0.Add("Deckname",PVP_MainDriver.GetSharedInstance().DeckName);
		anaylytics0.Add("Realuser","0");
		anaylytics0.Add("Ships_Per_Battle",DeckCreationMenuAction.m_ShipsList.Count.ToString());
		anaylytics0.Add("Planet_Name",selectedsystem.label);
		anaylytics0.Add("Event_ID",selectedchallenge.label);
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Ships_Per_Battle_Ch", anaylytics0);
		// Adds to the session's battle count for this system after the analytics event.
		SessionManager.SharedInstance().Addbattlecountforsystem(selectedchallenge.ID,selectedsystem.code);
	}
	/// <summary>
	/// Fires the default popup-OK event.
	/// </summary>
	private  void Destroypopup()
	{
		EventHandler.SharedInstance( ).TriggerEvent( EventId.EVENT_DEFAULT_POPUP_OK );
	}
	/// <summary>
	/// Opens the story popup for the system saved in _code, or an out-of-lives popup when no lives
	/// remain. Its accept button calls the driver's StartChallengecombat, and its close button and
	/// the device back button both call DestoryGameobject on the popup.
	/// </summary>
	private void Setstory()
	{
		// selectedsystem is looked up again from _code, which Systemselected set before the bundle
		// loads.
		selectedsystem = selectedchallenge.Systems.Find(x => x.code == _code);
		// With zero or fewer lives, the refill/exit popup opens instead and the story is not
		// shown.
		if (LivesManger.numberoflifes <= 0) {
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			
			EventDelegate active0Inactive1 = new EventDelegate(new EventDelegate.Callback(LivesManger.SetlifetoFull));
			EventDelegate active1Inactive0 = new EventDelegate(new EventDelegate.Callback(PVP_MainDriver.GetSharedInstance().DestroyPopUp));
			PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupTypeExpansion", "Out of Lives", "", "Please wait for lives to regenerate or instantly refill with  Dilithium" ,"EXIT","REFILL", active0Inactive1, active1Inactive0,"", LivesManger.speedupcost);
			return;
		}
		
		int totalbattle=SessionManager.m_Instance.Getcompletedtasklist(selectedchallenge.ID,selectedsystem.code);
		// The PvP UI is hidden while the popup is up.
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.Hide);
		var Storypopup = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/PopUps/MissionSuccessPopUp", typeof(GameObject)));
		storypop = Storypopup;
		Storypopup.transform.parent=UIController.camera_nui.transform;
		Storypopup.transform.localPosition=Vector3.one;
		Storypopup.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		Storypopup.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel> ().text = selectedsystem.systemExploredStory;
		// The title is the text after the first ':' in the system label, as on the planet buttons.
		string[] planetname = selectedsystem.label.Split (new char[] { ':' });
		Storypopup.transform.FindChild ("Anchor - Top/Text_Title").GetComponent<UILabel> ().text = planetname [1];
		var Retry =Storypopup.transform.FindChild("Anchor - Right/Rightpannel_03").gameObject;
		Retry.transform.FindChild("Label").GetComponent<UILabel>().text ="CLOSE";
		// Buttons are added to the prefab's parts at runtime, with their delegates bound to driver
		// methods by name.
		UIButton ptr_UIButton = Retry.AddComponent<UIButton>();
		EventDelegate m_ptrClickdelgate=new EventDelegate(PVP_MainDriver.GetSharedInstance(),"DestoryGameobject");
		m_ptrClickdelgate.parameters[0].value=Storypopup;
		ptr_UIButton.onClick.Add(m_ptrClickdelgate);
		var StartButton = Storypopup.transform.FindChild("Anchor - Right/btn_Accept").gameObject;
		Storypopup.transform.FindChild ("Anchor - Left/Text_PlanetName").GetComponent<UILabel> ().text = "System";
		// Accepting goes through the driver, which is expected to reach StartSystemCombat, since
		// that method destroys storypop.
		UIButton ptr_UIButton1 = StartButton.AddComponent<UIButton>();
		EventDelegate m_Delegate=new EventDelegate(PVP_MainDriver.GetSharedInstance(),"StartChallengecombat");
		ptr_UIButton1.onClick.Add(m_Delegate);
		var Planetimage=Storypopup.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").gameObject;
		// The planet sprite is replaced by a texture showing the system's "_1" image.
		UnityEngine.Object.Destroy(Planetimage.GetComponent<UISprite>());
		UITexture texture=Planetimage.AddComponent<UITexture>();
		texture.mainTexture = Utility.getTextureFromBundle (BundleDownloader.BUNDLEID.PVP_CHALLENGE_DATA, selectedsystem.code + "_1");
		texture.depth = 5;
		Loadbackground ();
		// Saves the current first back-button handler into Backevent before the close delegate is
		// added.
		if (UIController.GetSharedInstance ().m_ptrdeviceBackbutton.GetComponent<UIButton> ().onClick.Count > 0) {
			PVP_MainDriver.GetSharedInstance ().Backevent =UIController.GetSharedInstance ().m_ptrdeviceBackbutton.GetComponent<UIButton> ().onClick [0];
		}
		UIController.GetSharedInstance ().AddDeviceBackbuttondelegate (m_ptrClickdelgate);
	}
	//EventHandler
	public void Event_Handler_Callback (EventId type, object data) { 
		// Only the challenge-closed event is handled: it logs an "Event_Close" analytics event and
		// then tears the manager down.
		switch (type) {
		case EventId.EVENT_PVP_CHALLENGECLOSED:
			Hashtable anaylytics0 = new Hashtable();
			anaylytics0.Add("Username",DownloadContentManager.getInstance().getSKUserID());
			anaylytics0.Add("Current_level",HUDdisplay.g_icurrentLevel);
			anaylytics0.Add("Guildname",SessionManager.SharedInstance().GetCurrentGuild()+1);
			anaylytics0.Add("RankPoints",SessionManager.SharedInstance().GetRank());
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Event_Close", anaylytics0);
			_Destroy();
			break;
		}
	}
	/// <summary>
	/// Refreshes every built planet button of every loaded challenge: its progress count, its
	/// cleared marker and path colour, and which system may be played next.
	/// </summary>
	public void Updatesystems()
	{
		int totalbattle=0;
		for (int i=0; i<m_Challenges.Count; i++) {
			bool _objfound=false;
			for (int j=0; j<m_Challenges[i].Systems.Count; j++) {
				// Only challenges whose planets Movetosystem has built are touched.
				if (m_Challenges [i].systemsloaded && m_Challenges [i].Systems [j].obj!=null) {
					totalbattle=SessionManager.m_Instance.Getcompletedtasklist(m_Challenges[i].ID,m_Challenges[i].Systems[j].code);
					m_Challenges[i].Systems[j].obj.transform.FindChild("Count").GetComponent<UILabel>().text=totalbattle.ToString()+"/"+m_Challenges[i].Systems[j].PVPDecks.Count;
					// A cleared system shows its Status marker, is marked unavailable and turns
					// its path points white.
					if (m_Challenges [i].Systems [j].PVPDecks.Count <= totalbattle) {
						m_Challenges [i].Systems [j].obj.transform.FindChild ("Status").gameObject.SetActive (true);
						m_Challenges [i].Systems [j].obj.GetComponent<BoxCollider> ().enabled = true;
						m_Challenges[i].Systems[j].Avaiable=false;
						for (int k=0; k<m_Challenges[i].Systems[j].points.Count; k++) {
							m_Challenges[i].Systems[j].points[k].GetComponent<UISprite>().color=Color.white;
						}
					} else {
						m_Challenges [i].Systems [j].obj.transform.FindChild ("Status").gameObject.SetActive (false);
					}
					// The first uncleared system in list order becomes available, e.g. with S1
					// cleared, S2 at 1/3 and S3 at 0/2, only S2 is set available. Later uncleared
					// systems keep whatever Avaiable value they already had.
					if (!_objfound && (m_Challenges[i].Systems [j].PVPDecks.Count > totalbattle)) {
						m_Challenges [i].Systems [j].obj.GetComponent<BoxCollider> ().enabled = true;
						m_Challenges[i].Systems[j].obj.GetComponent<UIButton>().SetState (UIButtonColor.State.Normal, true);
						_objfound=true;
						m_Challenges[i].Systems[j].Avaiable=true;
					} else {
						// Colliders are turned on in every branch, so all planets stay tappable
						// and Systemselected decides with its popups.
						m_Challenges [i].Systems [j].obj.GetComponent<BoxCollider> ().enabled = true;
					}
				}
			}
		}
	}
	/// <summary>
	/// Records a win for the selected system and refreshes the planet buttons.
	/// </summary>
	public void Challengewon()
	{
		SessionManager.m_Instance.Setchallengetaskcompleted (selectedchallenge.ID, selectedsystem.code);
		Updatesystems ();
	}
	
	/// <summary>
	/// Runs after each challenge battle. It stores the duration, submits the challenge once every
	/// system is cleared, logs analytics when the selected system has just been cleared, and
	/// refreshes all challenge states and the deck.
	/// </summary>
	public void  BattleEnded()
	{
		// For example, a battle that starts at 120.0 and ends at 305.5 adds 185.5 seconds.
		float duration = Time.time - Battlestartime;
		SessionManager.SharedInstance ().Addchallengetimestamp (selectedchallenge.ID, duration);
		SessionManager.SharedInstance ().AddPlanettime (selectedchallenge.ID, selectedsystem.code, duration);
		int totalBattle = 0;
		int totalSolvedBattle=0;
		// Adds up the decks and the completed battles across every system of the challenge.
		for (int i=0; i<selectedchallenge.Systems.Count; i++) 
		{
			totalBattle+=selectedchallenge.Systems[i].PVPDecks.Count;
			totalSolvedBattle+=SessionManager.m_Instance.Getcompletedtasklist(selectedchallenge.ID, selectedchallenge.Systems[i].code);
		}
		// Only when completed battles reach the total is the challenge submitted, with the summed
		// planet times as its score.
		if (totalSolvedBattle >= totalBattle) {
			float totaltime=0;
			for(int i=0;i<selectedchallenge.Systems.Count;i++){
				totaltime+=SessionManager.SharedInstance().GetPlanetDuration (selectedchallenge.ID, selectedchallenge.Systems[i].code);	
			}
			// userType 2 is passed to joinTournament, which goes on to send the score.
			PVP_MainDriver.GetSharedInstance ().StartExternalCoroutine (joinTournament (DownloadContentManager.getInstance ().getSKUserID (), selectedchallenge.ID, 2, totaltime));
			SessionManager.SharedInstance ().ChallengeCompleted(selectedchallenge.ID);
			Hashtable anaylytics0 = new Hashtable();
			anaylytics0.Add("Username",DownloadContentManager.getInstance().getSKUserID());
			anaylytics0.Add("Current_level",HUDdisplay.g_icurrentLevel);
			anaylytics0.Add("Guildname",SessionManager.SharedInstance().GetCurrentGuild()+1);
			anaylytics0.Add("RankPoints",SessionManager.SharedInstance().GetRank());
			// The cast applies before the division, so 185.7 seconds becomes 185 and then 3
			// minutes.
			anaylytics0.Add("Session_Duration",(int)SessionManager.SharedInstance().Getchallengetimestamp(selectedchallenge.ID)/60);
			anaylytics0.Add("Planets_Completed",totalSolvedBattle);
			anaylytics0.Add("Event_Name",selectedchallenge.label);
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Event_completed", anaylytics0);
		}
		// Planet analytics and the file upload happen only once the selected system is cleared.
		if (selectedsystem.PVPDecks.Count <= SessionManager.SharedInstance().Getcompletedtasklist (selectedchallenge.ID, selectedsystem.code)) {
			Hashtable anaylytics0 = new Hashtable();
			anaylytics0.Add("Username",DownloadContentManager.getInstance().getSKUserID());
			anaylytics0.Add("Current_level",HUDdisplay.g_icurrentLevel);
			anaylytics0.Add("Guildname",SessionManager.SharedInstance().GetCurrentGuild()+1);
			anaylytics0.Add("RankPoints",SessionManager.SharedInstance().GetRank());
			anaylytics0.Add("Total battles",SessionManager.SharedInstance ().GettotalbattleinPlanets(selectedchallenge.ID, selectedsystem.code));
			anaylytics0.Add("Planet_Name",selectedsystem.label);
			anaylytics0.Add("Event_ID",selectedchallenge.label);
			anaylytics0.Add("Total_Completion_Time",(int)SessionManager.SharedInstance ().GetPlanetDuration(selectedchallenge.ID, selectedsystem.code)/60);
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Planet", anaylytics0);
			SessionManager.SharedInstance().zipAndUploadFiles();
		}
		// Challenge states are recomputed from ServerTimerStamp, so a challenge just completed can
		// change its cell.
		Updateallchallenges ();
		PVP_MainDriver.GetSharedInstance().UpdateDeck();
	}
	/// <summary>
	/// Resends results for every completed challenge whose upload has not been recorded as
	/// successful, using the stored challenge timestamp as the score.
	/// </summary>
	public void Checkuserdatastaus(){
		for (int i=0; i<m_Challenges.Count; i++) {
			bool status=SessionManager.m_Instance.GetuserchallengeDatastatus(m_Challenges[i].ID);
			// Only challenges that are completed and still marked as not uploaded are resent.
			if(!status && SessionManager.SharedInstance().ISchallengecomplted(m_Challenges[i].ID))
			{
				float time=SessionManager.m_Instance.Getchallengetimestamp(m_Challenges[i].ID);
				PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(joinTournament(DownloadContentManager.getInstance().getSKUserID(),m_Challenges[i].ID,2,time));
			}
		}
	}
	
	/// <summary>
	/// Sends the score to the tournament and records success or failure with
	/// Userchalllengedatafailed, so Checkuserdatastaus can retry later.
	/// </summary>
	IEnumerator updateTournamentScore ( string user, string tournamentID, float score ) {
		string url = DownloadContentManager.getInstance().getSKServer(false) + "/tournaments/updateTournamentScore.json?" +
			"username=" + user + "&tournamentId=" + tournamentID + "&scoreOne=" + score + "&credits=2&rewards=1&" +
				"p=" + UnityEngine.Random.value;
		
		WWW scoreUpdate = new WWW( url );
		yield return scoreUpdate;
		
		// Both a transport error and a non-success status count as failure.
		if( scoreUpdate.error != null )
		{
			Debug.Log( "Error in saving score " + scoreUpdate.error.ToString( ) );
			SessionManager.m_Instance.Userchalllengedatafailed(tournamentID,false);
		}
		else if( isSuccess (scoreUpdate.text) )
		{
			Debug.Log( "Score update successfully for User : " + user +" : tournament " + tournamentID + " : score " + score);
			SessionManager.m_Instance.Userchalllengedatafailed(tournamentID,true);
		}
		else
		{
			Debug.Log( "Error in saving score " + scoreUpdate.text.ToString( ) );
			SessionManager.m_Instance.Userchalllengedatafailed(tournamentID,false);
		}
		
		scoreUpdate.Dispose();
	}
	
	/// <summary>
	/// Joins the user to the tournament room and, when that succeeds or the user is already joined,
	/// goes on to send the score; any other reply records failure.
	/// </summary>
	IEnumerator joinTournament ( string user, string tournamentID, int userType,float totaltime) {
		string url = DownloadContentManager.getInstance().getSKServer(false) + 
			"/tournaments/joinRoom.json?username=" + user +
				"&tournamentId=" + tournamentID + "&userType=" + userType + "&dataKey=" + totaltime+  "&p=" + UnityEngine.Random.value;
		
		WWW www = new WWW (url);
		yield return www;
		if (www.error != null) {
			SessionManager.m_Instance.Userchalllengedatafailed(tournamentID,false);
		}else if (isSuccess (www.text)||isDuplicateuser(www.text)) {
			PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(updateTournamentScore(user, tournamentID, totaltime));
		} else {
			SessionManager.m_Instance.Userchalllengedatafailed(tournamentID,false);
		}
		www.Dispose();
	}
	/// <summary>
	/// Called when a challenge timer runs out: it recomputes that challenge's state from the
	/// estimated server time and returns to the list if the user is viewing that challenge's
	/// systems.
	/// </summary>
	public void ChallengeExpired(string code)
	{
		
		// The estimate also counts time spent in the background, e.g. 1000 + (80 - 50) + 12 =
		// 1042.
		int currentTimestamp= (int)(savedservertime+(Time.time-currenttime)+CountDownTimer.timespendbackground);
		Challenge challenge = m_Challenges.Find(x => x.ID == code);
		challenge.Updatestate(currentTimestamp);
		Updatechallengestatus (challenge);
		// Only the challenge currently open on the systems screen forces the return.
		if (PVP_UIController.GetSharedInstance ().GetState () == PVP_UIController.EUIState.ChallengeTaskSelection && selectedchallenge == challenge) {
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ChallengeSelection);		
		}
	}
	/// <summary>
	/// Places the challenge's path graphic from the bundle inside its Subsystems holder and links
	/// each child to a system. Each child's name must be an integer from 1 to Systems.Count.
	/// </summary>
	private void Createpathforsystems(Challenge _challenge){
		GameObject parentobhect;
		// On exactly 4:3 screens the "_2" variant is used; on all others, "_3".
		if (Mathf.Approximately((float)Screen.width/(float)Screen.height, 1.3333334f) )
		{
			parentobhect=Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_CHALLENGE_DATA,_challenge.Customcode+"_2");
		}else{
			parentobhect = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_CHALLENGE_DATA, _challenge.Customcode+"_3");
		}
		// Without the bundle object, no path points are linked.
		if (parentobhect == null)
						return;
		parentobhect.transform.parent = PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Subsystems/" + _challenge.ID).transform;
		parentobhect.transform.localScale = Vector3.one; 
		parentobhect.transform.localPosition = new Vector3(0, 353, 0);
		Utility.AdjustSize (parentobhect);
		// Names are 1-based, so a child named "1" goes to Systems[0] and is then renamed to that
		// system's label.
		for (int j=0;j<parentobhect.transform.childCount;j++){
			int z= int.Parse(parentobhect.transform.GetChild(j).name);
			GameObject PlanetObject =parentobhect.transform.GetChild(j).gameObject;
			z--;
			_challenge.Systems[z].points.Add(PlanetObject);
			PlanetObject.name=_challenge.Systems[z].label;
		}
	}
	/// <summary>
	/// Returns the object's scale, with y cut to 80% on exactly 4:3 screens, e.g. 1 becomes 0.8.
	/// </summary>
	private Vector3 Setsize(GameObject obj)
	{
		Vector3 temp = obj.transform.localScale;
		// Mathf.Approximately only matches ratios almost exactly equal to 4:3, such as 1024x768.
		if(Mathf.Approximately((float)Screen.width/(float)Screen.height, 1.3333334f) )
		{
			temp.y=(temp.y*80)/100;
			return temp;
		}
		return temp;
	}
	/// <summary>
	/// Shows the selected challenge's story popup. With Default true it offers Close and Accept;
	/// with false it offers a single Close. The device back button is bound to the close action in
	/// both cases.
	/// </summary>
	public void Showchallengestory(bool Default)
	{
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.Hide);
		var Storypopup = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/PopUps/MissionSuccessPopUp", typeof(GameObject)));
		storypop = Storypopup;
		Storypopup.transform.parent=UIController.camera_nui.transform;
		Storypopup.transform.localPosition=Vector3.one;
		Storypopup.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		Storypopup.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel> ().text = selectedchallenge.Story;
		Storypopup.transform.FindChild ("Anchor - Top/Text_Title").GetComponent<UILabel> ().text = selectedchallenge.label;
		Storypopup.transform.FindChild ("Anchor - Top/Text_Title").GetComponent<UILabel> ().text = selectedchallenge.label;
		Storypopup.transform.FindChild ("Anchor - Left/Logo").gameObject.SetActive (true);
		var Cancel =Storypopup.transform.FindChild("Anchor - Right/Rightpannel_03").gameObject;
		var OK =Storypopup.transform.FindChild("Anchor - Right/btn_Accept").gameObject;
		// The Close here passes false to Destroychallengestory, and Accept calls the driver's
		// AcceptStory.
		if (Default) {
			Cancel.transform.FindChild("Label").GetComponent<UILabel>().text ="Close";
			UIButton ptr_UIButton = Cancel.AddComponent<UIButton>();
			EventDelegate m_ptrClickdelgate = new EventDelegate(PVP_MainDriver.GetSharedInstance(),"Destroychallengestory");
			m_ptrClickdelgate.parameters[0].value=false;
			ptr_UIButton.onClick.Add(m_ptrClickdelgate);
			if (UIController.GetSharedInstance ().m_ptrdeviceBackbutton.GetComponent<UIButton> ().onClick.Count > 0) {
				PVP_MainDriver.GetSharedInstance ().Backevent =UIController.GetSharedInstance ().m_ptrdeviceBackbutton.GetComponent<UIButton> ().onClick [0];
			}
			UIController.GetSharedInstance ().AddDeviceBackbuttondelegate (m_ptrClickdelgate);
			
			OK.transform.FindChild("Text_Enagage").GetComponent<UILabel>().text ="Accept";
			UIButton ptr_UIButton1 = OK.AddComponent<UIButton>();
			EventDelegate m_Delegate=new EventDelegate(PVP_MainDriver.GetSharedInstance(),"AcceptStory");
			ptr_UIButton1.onClick.Add(m_Delegate);
		}else{
			// The informational message is hidden here, though the check below may show it again
			// for an unread default event.
			Storypopup.transform.FindChild ("Anchor - Top/Message").gameObject.SetActive (false);
			OK.transform.FindChild("Text_Enagage").GetComponent<UILabel>().text ="Close";
			UIButton ptr_UIButton1 = OK.AddComponent<UIButton>();
			EventDelegate m_Delegate=new EventDelegate(PVP_MainDriver.GetSharedInstance(),"Destroychallengestory");
			m_Delegate.parameters[0].value=true;
			ptr_UIButton1.onClick.Add(m_Delegate);
			if (UIController.GetSharedInstance ().m_ptrdeviceBackbutton.GetComponent<UIButton> ().onClick.Count > 0) {
				PVP_MainDriver.GetSharedInstance ().Backevent =UIController.GetSharedInstance ().m_ptrdeviceBackbutton.GetComponent<UIButton> ().onClick [0];
			}
			UIController.GetSharedInstance ().AddDeviceBackbuttondelegate (m_Delegate);
		}
		// Unread default events warn that accepting starts a countdown of Defaulttime hours.
		if (selectedchallenge.defaultEvent && !SessionManager.SharedInstance().IsReadchallengeStory(selectedchallenge.ID)) {
			Storypopup.transform.FindChild ("Anchor - Top/Message").gameObject.SetActive (true);
			Storypopup.transform.FindChild("Anchor - Top/Message").GetComponent<UILabel> ().text = "Accepting the challenge will start the countdown timer. You have " + selectedchallenge.Defaulttime + " hours to complete this challenge ";
		}
		Storypopup.transform.FindChild ("Anchor - Left/Text_PlanetName").GetComponent<UILabel> ().text = "EVENT";
	}
	
	/// <summary>
	/// Records acceptance of the selected challenge. For default events it stores the start time
	/// and recomputes the state; for every challenge it marks the story as read and logs
	/// "Event_Started".
	/// </summary>
	public void ChallengeAccepted()
	{
		// Unlike ChallengeExpired, this estimate does not add background time, e.g. 1000 + (80 -
		// 50) = 1030.
		int currenttimestamp=savedservertime+ ((int)Time.time-currenttime);
		// Only default events record a start time here.
		if(selectedchallenge.defaultEvent)
		{
			SessionManager.m_Instance.AddDefaultchallengetime(selectedchallenge.ID,currenttimestamp);
			Debug.LogError("System time ="+CountDownTimer.UnixTimeStampToDateTime(currenttimestamp));
			selectedchallenge.Updatestate(currenttimestamp);
			Updatechallengestatus(selectedchallenge);	
		}
		// Marking the story read lets ChallengeSelected go straight to Movetosystem next time.
		SessionManager.SharedInstance().ReadchallengeStory(selectedchallenge.ID);
		Hashtable anaylytics0 = new Hashtable();
		anaylytics0.Add("Username",DownloadContentManager.getInstance().getSKUserID());
		anaylytics0.Add("Current_level",HUDdisplay.g_icurrentLevel);
		anaylytics0.Add("Guildname",SessionManager.SharedInstance().GetCurrentGuild()+1);
		anaylytics0.Add("RankPoints",SessionManager.SharedInstance().GetRank());
		anaylytics0.Add("Startime",CountDownTimer.UnixTimeStampToDateTime(currenttimestamp));
		anaylytics0.Add("Event_Name",selectedchallenge.label);
		anaylytics0.Add("Event_ID",selectedchallenge.ID);
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Event_Started", anaylytics0);
	}
	
	/// <summary>
	/// Leaves the story popup for the systems screen when Tosystems is true, or for the challenge
	/// list when it is false, then destroys the popup if it still exists.
	/// </summary>
	public void Removestory(bool Tosystems=true)
	{
		if(Tosystems)
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ChallengeTaskSelection);
		else
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ChallengeSelection);
		// storypop keeps its old reference after Destroy, so a later call repeats the Destroy on
		// the same object.
		if (storypop != null) {
			UnityEngine.Object.Destroy(storypop);
		}
	}
	
	/// <summary>
	/// Recomputes every challenge's state from ServerTimerStamp plus the seconds spent on its
	/// timer, then refreshes its cell.
	/// </summary>
	public void Updateallchallenges()
	{
		for (int i=0; i<m_Challenges.Count; i++) {
			// A challenge without a timer uses ServerTimerStamp unchanged.
			int timeelapsed=m_Challenges[i].Duratiom!=null ? m_Challenges[i].Duratiom.timespend : 0;
			m_Challenges[i].Updatestate(ServerTimerStamp+timeelapsed);
			Updatechallengestatus(m_Challenges[i]);
		}
	}
}
