/*
 * Tracks achievement progress in per-category pending lists, decides when each achievement is
 * complete, mirrors progress to Google Play achievements when connected, and queues completion
 * banners for display. Callers pass a type, subtype and currency type to CheckAchievements, which
 * routes to one Type* handler. The handler reads a counter from game state and either completes
 * the achievement through SaveCompletedAchievement, removing it from its list, or records a
 * percentage through ShowAchievementProgress and the session's details dictionary. Completed
 * entries go into m_CompletedAchievements and, when they are to be shown, into a title/subtitle
 * queue. When Update is called repeatedly, it runs a small state machine that shows the head of
 * the queue in an animated panel and waits for the animation-completed event before hiding it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AchievementManager : IEventListener
{
	/// <summary>
	/// Lazily created by GetSharedInstance on its first call; every later call returns this same
	/// object.
	/// </summary>
	static AchievementManager m_Instance;
	/// <summary>
	/// First gate in checkCanShowAchievements; while false, nothing is taken from the queue, but
	/// queued entries stay for later.
	/// </summary>
	public bool m_CanShowAchievement;

    /// <summary>
    /// Looked up and stored by ShowAchievementCompletionPanel; Update's Running state uses it to
    /// hide the panel, so that state is only reached after a panel has been shown.
    /// </summary>
    GameObject achievementPanel;
    /// <summary>
    /// Taken from achievementPanel at display time, so it refers to the panel most recently shown.
    /// </summary>
    Animation anim;
	/// <summary>
	/// Update sets it true when it leaves Started; the animation-completed event sets it false,
	/// which lets the Running state close the panel.
	/// </summary>
	public bool m_bIsAchievementRunning;

	/// <summary>
	/// Highest skill value seen so far for each officer currency type, kept across calls by
	/// GetAvatarMaxSkillValue and used only for progress display; each starts at zero.
	/// </summary>
	int diplomacySkillValue;
	int scienceSkillValue;
	int combatSkillValue;
	int engineeringSkillValue;


	/// <summary>
	/// Pending achievements, one list per category; each Type* handler removes an entry from its
	/// list once that entry completes, so it is not checked again.
	/// </summary>
	public List<Achievements> m_RoomType = new List<Achievements>();
    public List<Achievements> m_OfficerType = new List<Achievements>();
    public List<Achievements> m_ExploreType = new List<Achievements>();
    public List<Achievements> m_CrewType = new List<Achievements>();
    public List<Achievements> m_MiniGameType = new List<Achievements>();
    public List<Achievements> m_ExpandType = new List<Achievements>();
    public List<Achievements> m_ProbeType = new List<Achievements>();
	public List<Achievements> m_FriendInviteType = new List<Achievements>();
    public List<Achievements> m_SendGiftType = new List<Achievements>();
    public List<Achievements> m_PlayerLevelUpType = new List<Achievements>();
    public List<Achievements> m_DailyBonusType = new List<Achievements>();
    public List<Achievements> m_CurrenyAmountType = new List<Achievements>();
	public List<Achievements> m_WinBattleType = new List<Achievements>();
	public List<Achievements> m_LoseBattleType = new List<Achievements>();
	public List<Achievements> m_ShipStateType = new List<Achievements>();


    /// <summary>
    /// Achievements already completed; SaveCompletedAchievement checks it so that a completion
    /// banner is queued only once, and DisplayAchievements uses it to force listed entries to 100
    /// percent.
    /// </summary>
    public List<Achievements> m_CompletedAchievements = new List<Achievements>();	
    /// <summary>
    /// Banners waiting to be shown, each a Hashtable with "Title" and "SubTitle" keys; the entry at
    /// index 0 is shown first, and titles are kept unique by AddAchievementCompletionPanel.
    /// </summary>
    public List<Hashtable> m_CompletedAchievementsQueue = new List<Hashtable>();
	/// <summary>
	/// Starts at None, so the first Update call already tries to show a queued banner.
	/// </summary>
	private EAchievement m_eCurAchievementState = EAchievement.None;
	/// <summary>
	/// Update cycles None, Started, Running, Completed and back to None; Count is not handled
	/// there.
	/// </summary>
	public enum EAchievement
	{
		None = 1,
		Started = 2,
		Running = 3,
		Completed = 4,
		Count = 5,
	}

	/// <summary>
	/// Registers both event listeners at construction, so the shared instance receives events from
	/// the moment GetSharedInstance creates it; each further instance made with new registers its
	/// own listeners.
	/// </summary>
	public AchievementManager()
	{
		RegisterEvents();
	}
	
	/// <summary>
	/// No locking; the instance is created on the first call that finds the field null.
	/// </summary>
	public static AchievementManager GetSharedInstance()
	{
		if(m_Instance == null)
		{
			m_Instance = new AchievementManager();
		}
		return m_Instance;
	}

	#region ACHIEVEMENT_PROGRESS
	/// <summary>
	/// Converts progress to a whole percentage, capped at 100, and sends Google the change since
	/// the last stored percentage, then stores the new value. The increment must be computed before
	/// the stored percentage is overwritten; in the other order the difference would always be
	/// zero.
	/// </summary>
	public void ShowAchievementProgress(Achievements _currentAchievement, int _achievementTarget, int _userAccomplished)
	{
		// Integer math truncates: a target of 30 with 7 done gives 700/30 = 23; 45 done gives 150,
		// which the next step caps to 100.
		int percent = _userAccomplished*100/_achievementTarget;

		if(percent >= 100)
		{
			percent = 100;
		}

		// When Google Play is not connected, only the local percentage moves;
		// UpdateAllAchievements can later bring the Google values up to it.
		if(ST_GPAchievements.getInstance().isConnected())
		{
			ST_GPAchievements.getInstance().incrementAchievement(getGoogleAchievementID(_currentAchievement.code), percent - _currentAchievement.achievementCompletionPercentage);
		}
		
		_currentAchievement.achievementCompletionPercentage = percent;
	}
	#endregion
	
	#region GET_GOOGLE_ACHIEVEMENT_CODE
	/// <summary>
	/// Maps an internal achievement code to its Google Play achievement ID; codes not listed return
	/// string.Empty.
	/// </summary>
	public string getGoogleAchievementID(string code)
	{
		switch(code)
		{
		case "o1720": 
			return "YOUR_ACHIEVEMENT_ID_01";
		case "o1721": 
			return "YOUR_ACHIEVEMENT_ID_02";
		case "o1722": 
			return "YOUR_ACHIEVEMENT_ID_03";
		case "o1723": 
			return "YOUR_ACHIEVEMENT_ID_04";
		case "o1724": 
			return "YOUR_ACHIEVEMENT_ID_05";
		case "o1725": 
			return "YOUR_ACHIEVEMENT_ID_06";
		case "o1726": 
			return "YOUR_ACHIEVEMENT_ID_07";
		case "o1727": 
			return "YOUR_ACHIEVEMENT_ID_08";
		case "o1728": 
			return "YOUR_ACHIEVEMENT_ID_09";
		case "o1729": 
			return "YOUR_ACHIEVEMENT_ID_10";
		case "o1801": 
			return "YOUR_ACHIEVEMENT_ID_11";
		case "o1730": 
			return "YOUR_ACHIEVEMENT_ID_12";
		case "o1731": 
			return "YOUR_ACHIEVEMENT_ID_13";
		case "o1732": 
			return "YOUR_ACHIEVEMENT_ID_14";
		case "o1733": 
			return "YOUR_ACHIEVEMENT_ID_15";
		case "o1734": 
			return "YOUR_ACHIEVEMENT_ID_16";
		case "o1735": 
			return "YOUR_ACHIEVEMENT_ID_17";
		case "o1736": 
			return "YOUR_ACHIEVEMENT_ID_18";
		case "o1737": 
			return "YOUR_ACHIEVEMENT_ID_19";
		case "o1738": 
			return "YOUR_ACHIEVEMENT_ID_20";
		case "o1739": 
			return "YOUR_ACHIEVEMENT_ID_21";
		case "o1702": 
			return "YOUR_ACHIEVEMENT_ID_22";
		case "o1704": 
			return "YOUR_ACHIEVEMENT_ID_23";
		case "o1705": 
			return "YOUR_ACHIEVEMENT_ID_24";
		case "o1706": 
			return "YOUR_ACHIEVEMENT_ID_25";
		case "o1707": 
			return "YOUR_ACHIEVEMENT_ID_26";
		case "o1708": 
			return "YOUR_ACHIEVEMENT_ID_27";
		case "o1709": 
			return "YOUR_ACHIEVEMENT_ID_28";
		case "o1740": 
			return "YOUR_ACHIEVEMENT_ID_29";
		case "o1741": 
			return "YOUR_ACHIEVEMENT_ID_30";
		case "o1742": 
			return "YOUR_ACHIEVEMENT_ID_31";
		case "o1743": 
			return "YOUR_ACHIEVEMENT_ID_32";
		case "o1744": 
			return "YOUR_ACHIEVEMENT_ID_33";
		case "o1745": 
			return "YOUR_ACHIEVEMENT_ID_34";
		case "o1746": 
			return "YOUR_ACHIEVEMENT_ID_35";
		case "o1747": 
			return "YOUR_ACHIEVEMENT_ID_36";
		case "o1748": 
			return "YOUR_ACHIEVEMENT_ID_37";
		case "o1710": 
			return "YOUR_ACHIEVEMENT_ID_38";
		case "o1711": 
			return "YOUR_ACHIEVEMENT_ID_39";
		case "o1712": 
			return "YOUR_ACHIEVEMENT_ID_40";
		case "o1713": 
			return "YOUR_ACHIEVEMENT_ID_41";
		case "o1714": 
			return "YOUR_ACHIEVEMENT_ID_42";
		case "o1715": 
			return "YOUR_ACHIEVEMENT_ID_43";
		case "o1716": 
			return "YOUR_ACHIEVEMENT_ID_44";
		case "o1717": 
			return "YOUR_ACHIEVEMENT_ID_45";
		case "o1718": 
			return "YOUR_ACHIEVEMENT_ID_46";
		case "o1719": 
			return "YOUR_ACHIEVEMENT_ID_47";
		default: 
			return string.Empty;
		}
	}
	#endregion

	#region DISPLAY_ACHIEVEMENT_LIST

	/// <summary>
	/// Coroutine that builds the achievement list: it sorts the master list, applies a layout for
	/// the screen resolution, instantiates one prefab row per achievement with labels, colours and
	/// a segmented progress bar, sums the available and gained points, then waits one frame before
	/// writing the points summary.
	/// </summary>
	public IEnumerator DisplayAchievements(GameObject parentObject)
	{
		//RESET
		int totalGameCenterPoints = 0;
		int totalGainedPoints = 0;
		
		
		Transform dragPanel= UIController.camera_nui.transform.GetChild(0).FindChild("Achievements/DraggablePanel");
		
		//sort the array
		MainDriver.GetSharedInstance().g_AllAchievements.Sort((x, y) => 
		{
			// Comparing y to x instead of x to y gives descending order, so the most complete
			// achievements come first; the sort reorders the shared master list in place.
			return y.achievementCompletionPercentage.CompareTo(x.achievementCompletionPercentage);
		});
		
		// Loaded once and instantiated for every row.
		Object _newAchievement = Resources.Load("UI/Prefabs/SingleAchievement");
		
		// On iPad resolution the list moves lower, its clip region becomes shorter, and the
		// surrounding frame panels are squashed to 0.8 vertical scale.
		if(ScreenResolution.g_bIsiPadResolution)	//ipad resolution
		{
			parentObject.transform.FindChild("DraggablePanel").transform.localPosition = new Vector3(0, -80, 0);
			parentObject.transform.FindChild("DraggablePanel").GetComponent<UIPanel>().clipRange = new Vector4(142, 8, 830, 390);
			parentObject.transform.FindChild("DraggablePanel").GetComponent<UIPanel>().clipOffset = Vector2.zero;
			parentObject.transform.FindChild("TopPanel").localScale = new Vector3(1, 0.8f, 1);
			parentObject.transform.FindChild("BottomPanel").localScale = new Vector3(1, 0.8f, 1);
			parentObject.transform.FindChild("CenterPanel").localScale = new Vector3(1, 0.8f, 1);
			parentObject.transform.FindChild("LeftPanel").localScale = new Vector3(1, 0.8f, 1);
			parentObject.transform.FindChild("RightPanel").localScale = new Vector3(1, 0.8f, 1);
		}
		else //iphone resolution
		{
			parentObject.transform.FindChild("DraggablePanel").transform.localPosition = new Vector3(0, -53, 0);
			parentObject.transform.FindChild("DraggablePanel").GetComponent<UIPanel>().clipRange = new Vector4(142, -27, 830, 496);
			parentObject.transform.FindChild("DraggablePanel").GetComponent<UIPanel>().clipOffset = Vector2.zero;
		}

		// Vertical spacing between rows; the loop replaces it with 150 on iPad, where rows are
		// also scaled to 0.8 height.
		int achievementOffsetY = 190;
		for(int i = 0; i < MainDriver.GetSharedInstance().g_AllAchievements.Count; i++)
		{
			//create new achievement
			GameObject newAchievement = Object.Instantiate(_newAchievement) as GameObject;
			// Parenting comes before the scale and position assignments, so those values are local
			// to the draggable panel.
			newAchievement.transform.parent = parentObject.transform.FindChild("DraggablePanel");
			newAchievement.name = MainDriver.GetSharedInstance().g_AllAchievements[i].code;
			newAchievement.layer = LayerMask.NameToLayer("NGUI");
			newAchievement.transform.localScale = Vector3.one;

			if (ScreenResolution.g_bIsiPadResolution)
			{
				achievementOffsetY = 150;
				newAchievement.transform.localScale = new Vector3(1, 0.8f, 1);
			}

			
			// Rows stack downward from y = 130: with spacing 190, row 0 sits at 130, row 1 at -60
			// and row 2 at -250; with 150, row 1 sits at -20.
			newAchievement.transform.localPosition = new Vector3(10, 130 - achievementOffsetY * i, 0);
			
			newAchievement.transform.FindChild("MainBar/Text_Title").GetComponent<UILabel>().text = MainDriver.GetSharedInstance().g_AllAchievements[i].title;
			newAchievement.transform.FindChild("MainBar/Text_Description").GetComponent<UILabel>().text = MainDriver.GetSharedInstance().g_AllAchievements[i].description;
			newAchievement.transform.FindChild("PointBox/Text_int_Points").GetComponent<UILabel>().text = "+" + MainDriver.GetSharedInstance().g_AllAchievements[i].gamecenterPoints + "\nPoints";
			newAchievement.transform.FindChild("ProgressBox/Text_Percentage").GetComponent<UILabel>().text = MainDriver.GetSharedInstance().g_AllAchievements[i].achievementCompletionPercentage + "%";

			// Points are stored as strings and parsed here; a value that is not an integer throws
			// FormatException and ends the coroutine with the list half built.
			totalGameCenterPoints += int.Parse(MainDriver.GetSharedInstance().g_AllAchievements[i].gamecenterPoints);
			
			//check the completed achievements list.
			if(m_CompletedAchievements.Contains(MainDriver.GetSharedInstance().g_AllAchievements[i]))
			{
				// An entry in the completed list is raised to 100 percent on the shared
				// achievement object itself, not only in this row's display.
				if(MainDriver.GetSharedInstance().g_AllAchievements[i].achievementCompletionPercentage < 100)
				{
					MainDriver.GetSharedInstance().g_AllAchievements[i].achievementCompletionPercentage = 100;
				}
			}

			// A finished row is drawn in teal, its percentage text is replaced by the logo sprite,
			// and its points count toward the gained total.
			if(MainDriver.GetSharedInstance().g_AllAchievements[i].achievementCompletionPercentage >= 100)//so if the user has finished it all!
			{
				newAchievement.transform.FindChild("PointBox").GetComponent<UISprite>().color = new Color32(0,154,143,255);
				newAchievement.transform.FindChild("ProgressBox").GetComponent<UISprite>().color = new Color32(0,154,143,255);
				
				newAchievement.transform.FindChild("ProgressBox/Text_Percentage").GetComponent<UILabel>().enabled = false;
				newAchievement.transform.FindChild("ProgressBox/logo").GetComponent<UISprite>().enabled = true;
				
				totalGainedPoints += int.Parse(MainDriver.GetSharedInstance().g_AllAchievements[i].gamecenterPoints);
			}
			else
			{
				newAchievement.transform.FindChild("PointBox").GetComponent<UISprite>().color = new Color32(142,136,137,255);
				newAchievement.transform.FindChild("ProgressBox").GetComponent<UISprite>().color = new Color32(159,152,152,255);
				
				newAchievement.transform.FindChild("ProgressBox/Text_Percentage").GetComponent<UILabel>().enabled = true;
				newAchievement.transform.FindChild("ProgressBox/logo").GetComponent<UISprite>().enabled = false;
			}
			
			GameObject progressBar = newAchievement.transform.FindChild("ProgressBar").gameObject;
			
			// Integer division gives the number of lit segments: 47 percent lights 4 and 100
			// percent lights 10; the loop below colours that many children teal and the rest dark,
			// however many children the bar has.
			int progressBarCount = MainDriver.GetSharedInstance().g_AllAchievements[i].achievementCompletionPercentage/10;
			int progressBarImagesCount = progressBar.transform.childCount;

			for(int j = 0; j < progressBarImagesCount; j++)//getting all 10 images and changinf the colors if the user has progress
			{
				if(j < progressBarCount)
				{
					newAchievement.transform.FindChild("ProgressBar").GetChild(j).GetComponent<UISprite>().color = new Color32(0,154,143,255);
				}
				else
				{
					newAchievement.transform.FindChild("ProgressBar").GetChild(j).GetComponent<UISprite>().color = new Color32(57,78,89,255);
				}
			}
		}
		
		// The text below goes into a label whose dimensions are set in the same pass, so it runs
		// one frame after the rows are built.
		yield return null;//wait 1 frame because widget.height is not update imediately, update it first
		
		//update the point display
		UILabel lbl_Points = parentObject.transform.FindChild("LeftPanel/LeftPanel01/Text_Gained_Points").GetComponent<UILabel>();
		// The combined "gained/total" text goes into one label that shrinks to fit 192 by 50; the
		// separate total and slash labels are hidden because this text replaces them.
		lbl_Points.overflowMethod = UILabel.Overflow.ShrinkContent;
		lbl_Points.SetDimensions(192, 50);
		
		lbl_Points.pivot = UIWidget.Pivot.Center;
		lbl_Points.transform.localPosition = Vector3.zero;
		lbl_Points.text = totalGainedPoints.ToString() + "/" + totalGameCenterPoints.ToString();
		parentObject.transform.FindChild("LeftPanel/LeftPanel01/Text_Total_Points").GetComponent<UILabel>().enabled = false;
		parentObject.transform.FindChild("LeftPanel/LeftPanel01/Text_BackSlash").GetComponent<UILabel>().enabled = false;
		
	}

	/// <summary>
	/// Rebuilds room-collection counters from the session's saved achievement details, then
	/// reevaluates player-level achievements. Each "Room State"/"Collect" entry's saved percentage
	/// is turned back into an absolute count: with numberofobject 200 and CompletedPercentage 35.5,
	/// the cast gives 35 and 200*35/100 = 70.
	/// </summary>
	public void checkAllAchievements()
	{
		Hashtable achievements = SessionManager.SharedInstance().GetAchievementsDetails();
		foreach(string str in achievements.Keys)
		{
			Hashtable eachAchievement = achievements[str] as Hashtable;
			if((eachAchievement["acheivementtype"].ToString() == "Room State") && (eachAchievement["acheivementsubtype"].ToString() == "Collect"))
			{
				// Entries that list objects keep a count per room code; entries without objects
				// set one of the four global currency counters, chosen by subtype.
				if(((ArrayList)eachAchievement["objects"]).Count > 0)
				{
					int percent = (int) float.Parse(eachAchievement["CompletedPercentage"].ToString());
					int totalValue = int.Parse(eachAchievement["numberofobject"].ToString());
					int userPercent = (totalValue * percent)/100;
					// The room code is the segment after the first '-' of the first object string.
					string code = ((ArrayList)eachAchievement["objects"])[0].ToString().Split(new char[]{'-'})[1];
					// An existing count is not replaced, so a value already held in memory wins
					// over the saved one.
					if(!(ResourceRoom.m_RoomCollectedResources.ContainsKey(code)))
					{
						ResourceRoom.m_RoomCollectedResources.Add(code, userPercent);
					}
				}
				else
				{
					int percent = (int) float.Parse(eachAchievement["CompletedPercentage"].ToString());
					int totalValue = int.Parse(eachAchievement["numberofobject"].ToString());
					int userPercent = (totalValue * percent)/100;
					// Subtypes other than the four named ones leave every counter unchanged.
					switch(eachAchievement["acheivementsubtype"].ToString())
					{
					case "Command":
						ResourceRoom.m_iCollectedCommand = userPercent;
						break;
					case "Research":
						ResourceRoom.m_iCollectResearch = userPercent;
						break;
					case "Power":
						ResourceRoom.m_iCollectPower = userPercent;
						break;
					case "Fleet Badge":
						ResourceRoom.m_iCollectFleetBadge = userPercent;
						break;
					}
				}
			}
		}
		// Only the player-level category is rechecked here.
		CheckAchievements(Achievements.ACHIEVEMENT_TYPE.PLAYER_LEVEL_UP, Achievements.ACHIEVEMENT_SUB_TYPE.UNKNOWN, Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN);
	}

	/// <summary>
	/// Has no body; SaveCompletedAchievement calls it after adding an achievement to the completed
	/// list, so the call has no effect.
	/// </summary>
	public void UpdateAchievements()
	{
	}
	
	/// <summary>
	/// Runs on EVENT_ACHIEVEMENT_UPDATE_ALL_ACHIEVEMENTS. For every Google achievement that is not
	/// yet maxed, it finds the local achievement whose code maps to the same ID and increments by
	/// local percentage minus Google's current steps: local 60 with Google at 25 sends 35.
	/// </summary>
	public void UpdateAllAchievements()//this function applys if the user had progress in some achievements before logging in google play services and updates his google services account.
	{
		foreach(string key in SA_Singleton<GooglePlayManager>.instance.achievements.Keys)
		{
			for(int i = 0; i < MainDriver.GetSharedInstance().g_AllAchievements.Count; i++)
			{
				GPAchievement gAchievement = SA_Singleton<GooglePlayManager>.instance.GetAchievement(key);
				
				if(gAchievement.id == getGoogleAchievementID(MainDriver.GetSharedInstance().g_AllAchievements[i].code))
				{
					if(gAchievement.currentSteps < gAchievement.totalSteps)
					{
						ST_GPAchievements.getInstance().incrementAchievement(gAchievement.id, MainDriver.GetSharedInstance().g_AllAchievements[i].achievementCompletionPercentage - gAchievement.currentSteps);
					}
				}
			}
		}
		
		// The flag is cleared before the Google UI opens, so later sync events do not open it
		// again.
		if(MenuButtonAction.fromAchievementButton)
		{
			MenuButtonAction.fromAchievementButton = false;
			ST_GPAchievements.getInstance().showAchivmentsUI();
		}
	}
	#endregion
	
	#region ACHIEVEMENT_TYPE_CHECK
	/// <summary>
	/// Routes to exactly one handler per type; the officer handler is the only one that receives
	/// _avatarForSkillCheck. SEND_GIFT reaches an empty handler, and types not listed do nothing.
	/// </summary>
	public void CheckAchievements(Achievements.ACHIEVEMENT_TYPE _type, Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType, OfficerInfo _avatarForSkillCheck = null)
	{
		
		switch (_type)
		{
		    case Achievements.ACHIEVEMENT_TYPE.CURRENCY_AMOUNT:
			    TypeCurrencyAmount(_subType, _currencyType);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.CREW:
			    TypeCrew(_subType, _currencyType);
                break;
		    case Achievements.ACHIEVEMENT_TYPE.DAILY_BONUS:
			    TypeDailyBonus(_subType, _currencyType);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.EXPAND:
			    TypeExpand(_subType, _currencyType);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.EXPLORE:
			    TypeExplore(_subType, _currencyType);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.FRIEND_INVITE:
			    TypeInviteFriends(_subType, _currencyType);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.MINIGAME:
			    TypeMiniGame(_subType, _currencyType);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.OFFICER:
			    TypeOfficers(_subType, _currencyType, _avatarForSkillCheck);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.PLAYER_LEVEL_UP:
			    TypePlayerLevelUp(_subType, _currencyType);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.PROBE:
			    TypeProbe(_subType, _currencyType);
                break;
		    case Achievements.ACHIEVEMENT_TYPE.ROOM:
			    TypeRooms(_subType, _currencyType);
                break;
		    case Achievements.ACHIEVEMENT_TYPE.SEND_GIFT:
			    TypeSendGift(_subType, _currencyType);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.WIN_BATTLE:
			    TypeWinBattle(_subType, _currencyType);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.LOSE_BATTLE:
			    TypeLoseBattle(_subType, _currencyType);
			    break;
		    case Achievements.ACHIEVEMENT_TYPE.SHIP_STATE:
			    TypeShipState(_subType, _currencyType);
			    break;
		}
	}
	
	/// <summary>
	/// Acts only when the subtype is UNKNOWN; each pending entry compares the session's battle win
	/// count with its own target.
	/// </summary>
	public void TypeWinBattle(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		//SubType check
		for(int i = 0; i < m_WinBattleType.Count; i++)
		{
			if(_subType == Achievements.ACHIEVEMENT_SUB_TYPE.UNKNOWN)//WIN_BATTLE simply UNKNOWN
			{
					int battleWinCount = SessionManager.SharedInstance().GetBattleWinCount();
					if(battleWinCount >= int.Parse(m_WinBattleType[i].numberofobject))
					{
						SaveCompletedAchievement(m_WinBattleType[i]);
						// RemoveAt shifts later entries down one slot, and i-- makes the loop read
						// slot i again, so the entry that moved in is not skipped; every handler
						// below uses the same pattern.
						m_WinBattleType.RemoveAt(i);
						i--;
					}
					else
					{
						ShowAchievementProgress(m_WinBattleType[i], int.Parse(m_WinBattleType[i].numberofobject), battleWinCount);
                        // Besides updating the percentage, the progress path hands the achievement
                        // to the session's details dictionary; every other progress path in this
                        // class does the same.
                        SessionManager.SharedInstance().AddToAchievementDetailsDic(m_WinBattleType[i]);
                    }
			}
		}
	}
	
	/// <summary>
	/// Unlike wins, losses ignore the subtype: every pending entry compares the session's battle
	/// loss count with its target.
	/// </summary>
	public void TypeLoseBattle(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		//SubType check
		for(int i = 0; i < m_LoseBattleType.Count; i++)
		{
			int battleLostCount = SessionManager.SharedInstance().GetBattleLostCount();
				if(battleLostCount >= int.Parse(m_LoseBattleType[i].numberofobject))
				{
					SaveCompletedAchievement(m_LoseBattleType[i]);
					
					Debug.Log("achievement " + m_LoseBattleType[i].code + " completed");
					m_LoseBattleType.RemoveAt(i);
					i--;
				}
				else
				{
					ShowAchievementProgress(m_LoseBattleType[i], int.Parse(m_LoseBattleType[i].numberofobject), battleLostCount);
                    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_LoseBattleType[i]);
                }
		}
	}
	
	/// <summary>
	/// Only entries whose subtype equals the requested one are evaluated; DESTROY and REPAIR
	/// measure progress differently.
	/// </summary>
	public void TypeShipState(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		for(int i = 0; i < m_ShipStateType.Count; i++)
		{
			//subtype check
			if(m_ShipStateType[i].acheivementsubtype == _subType)
			{
				switch(_subType)
				{
				case Achievements.ACHIEVEMENT_SUB_TYPE.DESTROY:
					//we check if all the ships are 0, if yes complete the achievement.
					Hashtable allShips = SessionManager.SharedInstance().GetAllShips();
					// Starts true, so a ship table with no entries completes the achievement,
					// because the loop body never runs.
					bool finished = true;
					int destroyedCount = 0;
					foreach(string shipCode in allShips.Keys)//if all return the achievement is win (achievement to destroy all ships)
					{
						// A ship counts as destroyed at zero or fewer hit points; any ship above
						// zero blocks completion.
						int hitpoint = int.Parse(((Hashtable)allShips[shipCode])["hitPoints"].ToString());
						if(hitpoint > 0)
						{
							finished = false;
						}
						else
						{
							destroyedCount++;
						}
					}
					if(finished)
					{
						SaveCompletedAchievement(m_ShipStateType[i]);
						m_ShipStateType.RemoveAt(i);
						i--;
					}
					else
					{
						// The progress target is the number of ships, not numberofobject: 4 ships
						// with 1 destroyed shows 25 percent.
						ShowAchievementProgress(m_ShipStateType[i], allShips.Keys.Count, destroyedCount);
                        SessionManager.SharedInstance().AddToAchievementDetailsDic(m_ShipStateType[i]);
                    }
					break;
				case Achievements.ACHIEVEMENT_SUB_TYPE.REPAIR:
					//we check for the ships repaired count
					int shipRepairedCount = SessionManager.SharedInstance().GetShipsRepaired();
					Debug.Log("shipsRepaired  : " + shipRepairedCount);
					// Repairs use the achievement's own numberofobject as the target, unlike
					// DESTROY.
					if(shipRepairedCount >= int.Parse(m_ShipStateType[i].numberofobject))
					{
						SaveCompletedAchievement(m_ShipStateType[i]);
						m_ShipStateType.RemoveAt(i);
						i--;
					}
					else
					{
						ShowAchievementProgress(m_ShipStateType[i], int.Parse(m_ShipStateType[i].numberofobject), shipRepairedCount);
                        SessionManager.SharedInstance().AddToAchievementDetailsDic(m_ShipStateType[i]);
                    }
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Handles only COLLECT events for the four resource currencies. The event's currency only
	/// opens the gate: each pending entry is then checked against the HUD total for its own
	/// currency, so a COMMAND event also reevaluates RESEARCH, POWER and FLEETBADGES entries.
	/// </summary>
	public void TypeCurrencyAmount(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		for(int i = 0; i < m_CurrenyAmountType.Count; i++)
		{
			switch(_subType)
			{
			case Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT:
				switch(_currencyType)
				{
				case Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMMAND:
				case Achievements.ACHIEVEMENT_CURRENCY_TYPE.RESEARCH:
				case Achievements.ACHIEVEMENT_CURRENCY_TYPE.POWER:
				case Achievements.ACHIEVEMENT_CURRENCY_TYPE.FLEETBADGES:
					switch(m_CurrenyAmountType[i].acheivementcurrencytype)
					{
					case Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMMAND:
						// CheckCurrencyScore completes the entry or records its progress and
						// returns true on completion; removing the entry from the list is left to
						// this caller.
						if( CheckCurrencyScore(HUDdisplay.g_iCommand, i, m_CurrenyAmountType[i])) 
						{
							m_CurrenyAmountType.RemoveAt(i);
							i--;
						}
						break;
					case Achievements.ACHIEVEMENT_CURRENCY_TYPE.RESEARCH:
						if(CheckCurrencyScore(HUDdisplay.g_iResearch, i, m_CurrenyAmountType[i]))
						{
							m_CurrenyAmountType.RemoveAt(i);
							i--;
						}
						break;
					case Achievements.ACHIEVEMENT_CURRENCY_TYPE.POWER:
						if( CheckCurrencyScore(HUDdisplay.g_iPower, i, m_CurrenyAmountType[i]))
						{
							m_CurrenyAmountType.RemoveAt(i);
							i--;
						}
						break;
					case Achievements.ACHIEVEMENT_CURRENCY_TYPE.FLEETBADGES:
						if( CheckCurrencyScore(HUDdisplay.g_iFleetBadges, i, m_CurrenyAmountType[i]))
						{
							m_CurrenyAmountType.RemoveAt(i);
							i--;
						}
						break;
					}
					break;
				}
				break;
			}
		}		
	}

	/// <summary>
	/// PURCHASE entries compare the total crew with their target. TYPE_SICK entries complete when
	/// the sick list is non-empty and at least as large as the total crew; with zero total crew
	/// neither branch runs, which keeps ShowAchievementProgress from dividing by zero.
	/// </summary>
	public void TypeCrew(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		for(int i = 0; i < m_CrewType.Count; i++)
		{
			switch(_subType)
			{
			case Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE:
				if(m_CrewType[i].acheivementsubtype == Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE)
				{
					if(HUDdisplay.g_iTotalCrew >= int.Parse(m_CrewType[i].numberofobject))
					{
						SaveCompletedAchievement(m_CrewType[i]);
						m_CrewType.RemoveAt(i);
						i--;
					}
					else
					{
						ShowAchievementProgress(m_CrewType[i], int.Parse(m_CrewType[i].numberofobject), HUDdisplay.g_iTotalCrew);
					    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_CrewType[i]);
                    }
				}
				break;
			case Achievements.ACHIEVEMENT_SUB_TYPE.TYPE_SICK:
				if(m_CrewType[i].acheivementsubtype == Achievements.ACHIEVEMENT_SUB_TYPE.TYPE_SICK)
				{
					// With 5 crew and 5 sick the entry completes; with 5 crew and 2 sick it shows
					// 40 percent.
					if(Avatar.GetSickCrewList().Count != 0 && HUDdisplay.g_iTotalCrew != 0 && Avatar.GetSickCrewList().Count >= HUDdisplay.g_iTotalCrew)
					{
						SaveCompletedAchievement(m_CrewType[i]);
						m_CrewType.RemoveAt(i);
						i--;
					}
					else if(HUDdisplay.g_iTotalCrew != 0)
					{
						ShowAchievementProgress(m_CrewType[i], HUDdisplay.g_iTotalCrew, Avatar.GetSickCrewList().Count);
					    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_CrewType[i]);
                    }
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Ignores subtype and currency; every pending entry compares the current map expansion level
	/// with its target.
	/// </summary>
	public void TypeExpand(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		for(int i = 0; i < m_ExpandType.Count; i++)
		{
			if(MapExpansions.GetSharedInstance().Expansionlevel >= int.Parse(m_ExpandType[i].numberofobject))
			{
				SaveCompletedAchievement(m_ExpandType[i]);
				m_ExpandType.RemoveAt(i);
				i--;
			}
			else
			{
				ShowAchievementProgress(m_ExpandType[i], int.Parse(m_ExpandType[i].numberofobject), MapExpansions.GetSharedInstance().Expansionlevel);
			    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_ExpandType[i]);
            }
		}
	}	
	
	/// <summary>
	/// Only EXPLORE_SYSTEM is handled. For each entry, the first object string names an exploration
	/// quadrant. Its grid node is found by label under the exploration map panel, and the systems
	/// whose status is not NONE are counted.
	/// </summary>
	public void TypeExplore(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		switch(_subType)
		{
		case Achievements.ACHIEVEMENT_SUB_TYPE.EXPLORE_SYSTEM:
			for(int i = 0; i < m_ExploreType.Count; i++)
			{
				
				// Passing true includes inactive children, so systems that are hidden still count.
				ExplorationMapMenuAction[] systems = UIController.camera_nui.transform.GetChild(0).FindChild ("ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView")
					.FindChild (ExplorationInfo.GetExplorationFromStringCode(m_ExploreType[i].objects[0]).label).GetComponentsInChildren<ExplorationMapMenuAction>(true);
				
				int targetCount = 0;
				// Reads the first N components, N being the quadrant's system count; the array
				// must hold at least N entries, or indexing throws.
				for(int j = 0 ; j < ExplorationInfo.GetExplorationFromStringCode(m_ExploreType[i].objects[0]).quadrantSystems.Count ;j++)
				{
					if(systems[j].GetSystemStatus() != ExplorationSystemStatus.NONE)
					{
						targetCount += 1;
					}
				}
			
				// Completes only when every system in the quadrant has a status other than NONE.
				if(targetCount >= ExplorationInfo.GetExplorationFromStringCode(m_ExploreType[i].objects[0]).quadrantSystems.Count)
				{
					SaveCompletedAchievement(m_ExploreType[i]);
					m_ExploreType.RemoveAt(i);
					i--;
				}
				else
				{
					ShowAchievementProgress(m_ExploreType[i], ExplorationInfo.GetExplorationFromStringCode(m_ExploreType[i].objects[0]).quadrantSystems.Count, targetCount);
				    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_ExploreType[i]);
                }
			}
			break;
		}		
	}
	
	/// <summary>
	/// Filters by the entry's type field rather than its subtype, then compares the daily bonus day
	/// counter with the target.
	/// </summary>
	public void TypeDailyBonus(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		for(int i = 0; i < m_DailyBonusType.Count; i++)
		{
			if(m_DailyBonusType[i].acheivementtype == Achievements.ACHIEVEMENT_TYPE.DAILY_BONUS)
			{
				if(DailyBonusManager.GetSharedInstance().day >= int.Parse(m_DailyBonusType[i].numberofobject))
				{
					SaveCompletedAchievement(m_DailyBonusType[i]);
					m_DailyBonusType.RemoveAt(i);
					i--;
				}
				else
				{
					ShowAchievementProgress(m_DailyBonusType[i], int.Parse(m_DailyBonusType[i].numberofobject), DailyBonusManager.GetSharedInstance().day);
				    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_DailyBonusType[i]);
                }
			}
		}
	}
	
	/// <summary>
	/// Compares the invited-friends count kept on UIController with each entry's target.
	/// </summary>
	public void TypeInviteFriends(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		for(int i = 0; i < m_FriendInviteType.Count; i++)
		{
			if(m_FriendInviteType[i].acheivementtype == Achievements.ACHIEVEMENT_TYPE.FRIEND_INVITE)
			{
				if(UIController.GetSharedInstance().g_iNumberOfFriendsInvited >= int.Parse(m_FriendInviteType[i].numberofobject))
				{
					SaveCompletedAchievement(m_FriendInviteType[i]);
					m_FriendInviteType.RemoveAt(i);
					i--;
				}
				else
				{
					ShowAchievementProgress(m_FriendInviteType[i], int.Parse(m_FriendInviteType[i].numberofobject), UIController.GetSharedInstance().g_iNumberOfFriendsInvited);
				    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_FriendInviteType[i]);
                }
			}
		}
	}
	
	/// <summary>
	/// COLLECT works like TypeCurrencyAmount but reads the mini-game score counters. DESTROY checks
	/// the destroyed-pirate count, and only for entries whose subtype is DESTROY, because
	/// &amp;&amp; skips CheckCurrencyScore for the others.
	/// </summary>
	public void TypeMiniGame(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		for(int i = 0; i < m_MiniGameType.Count; i++)
		{
			switch(_subType)
			{
			case Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT:
				//check if money collect is done on COMMAND
				switch(_currencyType)
				{
				case Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMMAND:
				case Achievements.ACHIEVEMENT_CURRENCY_TYPE.RESEARCH:
				case Achievements.ACHIEVEMENT_CURRENCY_TYPE.POWER:
				case Achievements.ACHIEVEMENT_CURRENCY_TYPE.FLEETBADGES:
					switch(m_MiniGameType[i].acheivementcurrencytype)
					{
					case Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMMAND:
						if(CheckCurrencyScore(ScoreManager.m_iMiniGameCommand, i, m_MiniGameType[i])) 
						{
							m_MiniGameType.RemoveAt(i);
							i--;
						}
						break;
					case Achievements.ACHIEVEMENT_CURRENCY_TYPE.RESEARCH:
						if(CheckCurrencyScore(ScoreManager.m_iMiniGameResearch, i, m_MiniGameType[i]))
						{
							m_MiniGameType.RemoveAt(i);
							i--;
						}
						break;
					case Achievements.ACHIEVEMENT_CURRENCY_TYPE.POWER:
						if(CheckCurrencyScore(ScoreManager.m_iMiniGamePower, i, m_MiniGameType[i]))
						{
							m_MiniGameType.RemoveAt(i);
							i--;
						}
						break;
					case Achievements.ACHIEVEMENT_CURRENCY_TYPE.FLEETBADGES:
						if(CheckCurrencyScore(ScoreManager.m_iMiniGameFleetBadges, i, m_MiniGameType[i]))
						{
							m_MiniGameType.RemoveAt(i);
							i--;
						}
						break;
					}
					break;
				}
				break;
			case Achievements.ACHIEVEMENT_SUB_TYPE.DESTROY:
				if(m_MiniGameType[i].acheivementsubtype == Achievements.ACHIEVEMENT_SUB_TYPE.DESTROY && CheckCurrencyScore(AsteroidManager.m_iDestroyedPirateCount, i, m_MiniGameType[i]))
				{
					m_MiniGameType.RemoveAt(i);
					i--;
				}
				break;
			}
		}		
	}
	
	/// <summary>
	/// Returns the larger of the given skill and the stored high-water mark for that currency,
	/// raising the mark when the given value is at least as high. With a stored 40, passing 25
	/// returns 40; passing 55 stores and returns 55. Other currency types return the input
	/// unchanged.
	/// </summary>
	int GetAvatarMaxSkillValue(int skillValue, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		int maxSkillValue = skillValue;
		if(_currencyType == Achievements.ACHIEVEMENT_CURRENCY_TYPE.DIPLOMACY)
		{
			if(diplomacySkillValue > maxSkillValue)
			{
				maxSkillValue = diplomacySkillValue;
			}
			else
			{
				diplomacySkillValue = maxSkillValue;
			}
		}else if (_currencyType == Achievements.ACHIEVEMENT_CURRENCY_TYPE.SCIENCE)
		{
			if(scienceSkillValue > maxSkillValue)
			{
				maxSkillValue = scienceSkillValue;
			}
			else
			{
				scienceSkillValue = maxSkillValue;
			}
		}else if(_currencyType == Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMBAT)
		{
			if(combatSkillValue > maxSkillValue)
			{
				maxSkillValue = combatSkillValue;
			}
			else
			{
				combatSkillValue = maxSkillValue;
			}
		}else if (_currencyType == Achievements.ACHIEVEMENT_CURRENCY_TYPE.ENGINEERING)
		{
			if(engineeringSkillValue > maxSkillValue)
			{
				maxSkillValue = engineeringSkillValue;
			}
			else
			{
				engineeringSkillValue = maxSkillValue;
			}
		}
		return maxSkillValue;
	}
	
	/// <summary>
	/// Only PURCHASE is handled. For a skill currency with a new officer, that officer alone is
	/// tested against matching entries. Without one, all officers are scanned for each entry. For
	/// UNKNOWN currency, the number of purchased officer codes is compared with the target.
	/// </summary>
	public void TypeOfficers(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType, OfficerInfo _avatarForSkillCheck)
	{
		switch(_subType)
		{
		case Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE:
			switch(_currencyType)
			{
			case Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMBAT:
			case Achievements.ACHIEVEMENT_CURRENCY_TYPE.DIPLOMACY:
			case Achievements.ACHIEVEMENT_CURRENCY_TYPE.ENGINEERING:
			case Achievements.ACHIEVEMENT_CURRENCY_TYPE.SCIENCE:
				if(_avatarForSkillCheck != null)//so there is a new avatar, we check only for that case
				{
					for(int i = 0; i < m_OfficerType.Count; i++)
					{
						if(m_OfficerType[i].acheivementcurrencytype == _currencyType)
						{
							// Completion uses this officer's own skill, while progress uses the
							// highest skill recorded so far.
							if(_avatarForSkillCheck.GetSkillForCurrencyType(_currencyType) >= int.Parse(m_OfficerType[i].numberofobject))
							{
								SaveCompletedAchievement(m_OfficerType[i]);
								m_OfficerType.RemoveAt(i);
								i--;
							}
							else
							{
								int maxSkillValue = GetAvatarMaxSkillValue(_avatarForSkillCheck.GetSkillForCurrencyType(_currencyType), _currencyType);
								ShowAchievementProgress(m_OfficerType[i], int.Parse(m_OfficerType[i].numberofobject), maxSkillValue);
							    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_OfficerType[i]);
                            }
						}
					}
				}
				else//so it is user starting point check
				{
					List<Avatar> avatarList = Avatar.GetAllOfficerList();
					for(int i = 0; i < m_OfficerType.Count; i++)
					{
						for(int j = 0; j < avatarList.Count; j++)
						{
							if(m_OfficerType[i].acheivementcurrencytype == _currencyType)
							{
								// The first officer that meets the target completes the entry;
								// officers below it only update progress.
								if(avatarList[j].GetOfficerInfo().GetSkillForCurrencyType(_currencyType) >= int.Parse(m_OfficerType[i].numberofobject))
								{
									SaveCompletedAchievement(m_OfficerType[i]);
									m_OfficerType.RemoveAt(i);
									i--;
									// The entry at i has just been removed and i decremented, so
									// continuing the inner loop would test the remaining officers
									// against the wrong achievement.
									break;
								}
								else
								{
									int maxSkillValue = GetAvatarMaxSkillValue(avatarList[j].GetOfficerInfo().GetSkillForCurrencyType(_currencyType), _currencyType);
									//the progress follows the highest skill value seen so far, not this officer's value.
									ShowAchievementProgress(m_OfficerType[i], int.Parse(m_OfficerType[i].numberofobject), maxSkillValue);
								    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_OfficerType[i]);
                                }
							}
						}
					}
				}
				break;
			case Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN://user starting check
				Hashtable officerDetails = SessionManager.SharedInstance().GetOfficerDetailsSession();
				Hashtable officerHashtable    = officerDetails["PurchasedOfiicerCodes"]        as Hashtable;
 
				for(int i = 0; i < m_OfficerType.Count; i++)
				{
					if(m_OfficerType[i].acheivementcurrencytype == Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN)
					{
						// The count is the number of entries under the purchased-officer key of
						// the session's officer details.
						if(officerHashtable.Count >= int.Parse(m_OfficerType[i].numberofobject))
						{
							SaveCompletedAchievement(m_OfficerType[i]);
							m_OfficerType.RemoveAt(i);
							i--;
						}
						else
						{
							ShowAchievementProgress(m_OfficerType[i], int.Parse(m_OfficerType[i].numberofobject), officerHashtable.Count);
							SessionManager.SharedInstance().AddToAchievementDetailsDic(m_OfficerType[i]);
                        }
						// The break ends the outer loop after the first UNKNOWN-currency entry, so
						// each call evaluates only one such entry; later ones wait until earlier
						// ones complete.
						break;
					}
				}
				break;
			}
			break;
		}
	}
	
	/// <summary>
	/// Several level thresholds can complete in one call, since every pending entry is compared
	/// with the current level.
	/// </summary>
	public void TypePlayerLevelUp(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		for(int i = 0; i < m_PlayerLevelUpType.Count; i++)
		{
			if(HUDdisplay.g_icurrentLevel >= int.Parse(m_PlayerLevelUpType[i].numberofobject))
			{
				SaveCompletedAchievement(m_PlayerLevelUpType[i]);
				m_PlayerLevelUpType.RemoveAt(i);
				i--;
			}
			else
			{
				ShowAchievementProgress(m_PlayerLevelUpType[i], int.Parse(m_PlayerLevelUpType[i].numberofobject), HUDdisplay.g_icurrentLevel);
			    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_PlayerLevelUpType[i]);
            }
		}
	}
	
	
	/// <summary>
	/// Only PURCHASE is handled; the total probe count is compared with each entry's target.
	/// </summary>
	public void TypeProbe(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		switch(_subType)
		{
		case Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE:
			for(int i = 0; i < m_ProbeType.Count; i++)
			{
				if(HUDdisplay.g_iTotalProbes >= int.Parse(m_ProbeType[i].numberofobject))
				{
					SaveCompletedAchievement(m_ProbeType[i]);
					m_ProbeType.RemoveAt(i);
					i--;
				}
				else
				{
					ShowAchievementProgress(m_ProbeType[i], int.Parse(m_ProbeType[i].numberofobject), HUDdisplay.g_iTotalProbes);
				    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_ProbeType[i]);
                }
			}
			break;
		}		
	}
	
	/// <summary>
	/// COLLECT checks only entries for the room just collected. PURCHASE either requires every
	/// listed room to exist or, when no rooms are listed, counts rooms placed on the map. DESTROY
	/// does nothing.
	/// </summary>
	public void TypeRooms(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
		for(int i = 0; i < m_RoomType.Count; i++)
		{
			switch(_subType)
			{
			case Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT:
				if(m_RoomType[i].acheivementsubtype == Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT)
				{
					// Matches the segment after '-' in the entry's first object with the room code
					// of the current collection.
					if(ResourceRoom.CollectedRoomCode == m_RoomType[i].objects[0].Split(new char[]{'-'})[1])
					{
						// The dictionary indexer throws KeyNotFoundException unless the collected
						// room's code was added earlier, for example by checkAllAchievements.
						if(ResourceRoom.m_RoomCollectedResources[ResourceRoom.CollectedRoomCode] >= int.Parse(m_RoomType[i].numberofobject))
						{
							SaveCompletedAchievement(m_RoomType[i]);
							m_RoomType.RemoveAt(i);
							i--;
						}
						else
						{
							ShowAchievementProgress(m_RoomType[i], int.Parse(m_RoomType[i].numberofobject), ResourceRoom.m_RoomCollectedResources[ResourceRoom.CollectedRoomCode]);
						    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_RoomType[i]);
                        }
					}
				}	
				break;
			case Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE:
				if(m_RoomType[i].acheivementsubtype == Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE && m_RoomType[i].objects.Count > 0)
				{
					//here we check how many of the mentioned rooms are unlocked.
					bool finished = true;
					int finishedCount = 0;
					for(int j = 0; j < m_RoomType[i].objects.Count; j++)
					{
						// Room codes are trimmed before lookup; a null result means that room is
						// not present yet.
						if(QuickTask.GetRoom(m_RoomType[i].objects[j].Trim()) == null)
						{
							finished = false;
						}
						else
						{
							finishedCount++;
						}
					}
					
					if(finished)
					{
						SaveCompletedAchievement(m_RoomType[i]);
						m_RoomType.RemoveAt(i);
						i--;
					}
					else
					{
						// Progress is set directly rather than through ShowAchievementProgress, so
						// no Google increment is sent here; 2 of 3 rooms gives (2/3)*100 = 66.67,
						// cast to 66.
						m_RoomType[i].achievementCompletionPercentage = (int) (((float)(finishedCount)/(float)m_RoomType[i].objects.Count) * 100);
					    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_RoomType[i]);

                    }
				}
				else if(m_RoomType[i].acheivementsubtype == Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE)
				{
					//here we need to track all the rooms purchased till now.
					int totalCount = 0;
					// A map tile holding room data counts as one purchased room.
					for(int j = 0; j < Map.m_pszTileArray.Count; j++)
					{
						if(Map.m_pszTileArray[j].m_RoomData != null)
						{
							totalCount++;
						}
					}

					if(totalCount >= int.Parse(m_RoomType[i].numberofobject))
					{
						SaveCompletedAchievement(m_RoomType[i]);
						m_RoomType.RemoveAt(i);
						i--;
					}
					else
					{
						ShowAchievementProgress(m_RoomType[i], int.Parse(m_RoomType[i].numberofobject), totalCount);
					    SessionManager.SharedInstance().AddToAchievementDetailsDic(m_RoomType[i]);
                    }
				}
				break;
			case Achievements.ACHIEVEMENT_SUB_TYPE.DESTROY:
				break;
			}
		}
	}
	
	/// <summary>
	/// Has no body, so SEND_GIFT checks have no effect.
	/// </summary>
	public void TypeSendGift(Achievements.ACHIEVEMENT_SUB_TYPE _subType, Achievements.ACHIEVEMENT_CURRENCY_TYPE _currencyType)
	{
	}
	
	/// <summary>
	/// Completes the achievement when the amount reaches numberofobject, otherwise records
	/// progress; returns whether it completed so that the caller can remove it from its list.
	/// </summary>
	bool CheckCurrencyScore(int _amount, int _index, Achievements _achievement)
	{
		bool result = false;
		
		if(_amount >= int.Parse(_achievement.numberofobject))
		{
			SaveCompletedAchievement(_achievement);
			result = true;
		}
		else
		{
			ShowAchievementProgress(_achievement, int.Parse(_achievement.numberofobject), _amount);
			SessionManager.SharedInstance().AddToAchievementDetailsDic(_achievement);
        }
		
		return result;
	}
	#endregion
	
	#region COMPLETED_ACHIEVEMENT
	/// <summary>
	/// An achievement already in the completed list only has its percentage raised to 100 if it was
	/// lower, and its banner is not queued. A new one is added, set to 100 and stored. Both paths
	/// then call AddAchievementCompletionPanel, which sends Google an increment of 100 when
	/// connected.
	/// </summary>
	void SaveCompletedAchievement(Achievements _achievement)
	{
		bool canShow = true;
		if(m_CompletedAchievements.Contains(_achievement))
		{
			canShow = false;
			if(_achievement.achievementCompletionPercentage < 100)
			{
				_achievement.achievementCompletionPercentage = 100;
				SessionManager.SharedInstance().AddToAchievementDetailsDic(_achievement);
			}
		}
		else
		{
			m_CompletedAchievements.Add(_achievement);

			UpdateAchievements();
			_achievement.achievementCompletionPercentage = 100;
			SessionManager.SharedInstance().AddToAchievementDetailsDic(_achievement);
		}
		
		AddAchievementCompletionPanel(_achievement.title, _achievement.description, _achievement.gamecenterPoints, _achievement.code, canShow);
    }
	
	/// <summary>
	/// Expects the gained-points label text to be a plain integer, adds the given points to it and
	/// writes the sum back.
	/// </summary>
	public void AddScore(int point)
	{
		GameObject scoreDisplay = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/Achievements/LeftPanel/LeftPanel01/Text_Gained_Points").gameObject;
		
		string points = scoreDisplay.GetComponent<UILabel>().text;
		
		int currentPoints = int.Parse(points);
		currentPoints += point;
		
		scoreDisplay.GetComponent<UILabel>().text = string.Empty + currentPoints;
		
	}
	
	/// <summary>
	/// Queues a banner unless one with the same title is already queued, then sends Google a full
	/// increment for the code. The early return on a duplicate title also skips that increment;
	/// with toBeShown false, nothing is queued but the increment is still sent.
	/// </summary>
	public void AddAchievementCompletionPanel(string title, string subTitle, string points, string code, bool toBeShown)
	{
		//make sure there are not more than two same labels in it.
		foreach(Hashtable completedAchievementHash in m_CompletedAchievementsQueue)
		{
			string str = completedAchievementHash["Title"].ToString();
			if(title.CompareTo(str) == 0)
				return;
		}
		
		if(toBeShown)
		{
			Hashtable eachCompletedAchievement = new Hashtable();
			eachCompletedAchievement.Add("Title", title);
			eachCompletedAchievement.Add("SubTitle", subTitle);

			m_CompletedAchievementsQueue.Add(eachCompletedAchievement);
		}
		
		//save the achievement in google play service.
		if(ST_GPAchievements.getInstance().isConnected())
		{
			ST_GPAchievements.getInstance().incrementAchievement(getGoogleAchievementID(code), 100);
		}
	}
	
	/// <summary>
	/// Removes the first queued banner whose title matches. Returning right after Remove matters,
	/// because continuing a foreach over a list that has been changed throws
	/// InvalidOperationException.
	/// </summary>
	public void RemoveAchievementQueue(string title)
	{
		foreach(Hashtable completedAchievementHash in m_CompletedAchievementsQueue)
		{
			string str = completedAchievementHash["Title"].ToString();
			if(str.CompareTo(title) == 0)
			{
				m_CompletedAchievementsQueue.Remove(completedAchievementHash);
				return;
			}
		}
	}
	
	/// <summary>
	/// Looks the panel up on each call and keeps it and its Animation in fields for Update. It
	/// positions the subtitle from the title length, fills both labels, starts the clip and removes
	/// the banner from the queue, so dequeuing happens when display starts.
	/// </summary>
	public void ShowAchievementCompletionPanel(string title, string subTitle)
	{
		achievementPanel = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/AchievementPanel").gameObject;
        anim = achievementPanel.GetComponent<Animation>();

        GameObject desc = achievementPanel.transform.FindChild("subTitle").gameObject;
        // Shifts the subtitle right by 16 units per title character: a 20-character title gives
        // 320 - 413 = -93, and a 10-character one gives -253.
        int num = title.Length * 16 - 413;
        desc.transform.localPosition = (new Vector2(num, 300));


		achievementPanel.SetActive (true);        
        achievementPanel.transform.FindChild("Title").GetComponent<UILabel>().text = title;
        desc.GetComponent<UILabel>().text = subTitle;

        anim.Play("Achievementpanel_AC");
        RemoveAchievementQueue(title);
	}
	
	/// <summary>
	/// Shows the head of the queue only when checkCanShowAchievements allows it and the UI is in
	/// the None or ExplorationMap state; the state becomes Started just before the panel appears.
	/// </summary>
	public void ShowAchievementQueue()
	{
		//check there is not any modal showing up
		if(!checkCanShowAchievements())
			return;
		
		if(UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.None 
			|| (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationMap))
		{
			if(m_CompletedAchievementsQueue.Count > 0)
			{
				Hashtable queue = m_CompletedAchievementsQueue[0] as Hashtable;
				string title = queue["Title"].ToString();
				string subtitle = queue["SubTitle"].ToString();
				m_eCurAchievementState = EAchievement.Started;
				ShowAchievementCompletionPanel(title, subtitle);
			}
		}
	}
	
	/// <summary>
	/// Returns false while any of these is active: the show flag is off, the intro mission is
	/// unfinished, the ship tutorial is running, a hint loop is running or pending, or an
	/// announcement is on screen.
	/// </summary>
	bool checkCanShowAchievements()
	{
		//ui
		if(!m_CanShowAchievement)
			return false;
		
		//if the intro mission (first mission) is finished, intromissionfinished is used to check until 1st mission is finished, since the first mission is
		//separate from this mission
		if(!MainDriver.g_bIsIntroMissionFinished)
			return false;
		
		//if the ship tutorial is running, it is used to check for ship tutorial mission running or not
		if(MainDriver.g_bIsShipTutorialRunning)
			return false;
		
		//if the hint loop is running stop to show the achievement panels
		if(HintLoopManager.GetSharedInstance().m_bIsHintLoopRunning || HintLoopManager.GetSharedInstance().m_iHintLoopToBeShownCount > 0)
			return false;
		
		if(UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.AnnouncementShow)//some announcement is shown
			return false;
		
		return true;
	}
	#endregion

    /// <summary>
    /// None polls the queue on every call; Started sets the running flag and moves on; Running
    /// waits until the animation-completed event clears the flag, then stops the animation and
    /// hides the panel. Completed returns to None on the next call, so each banner takes at least
    /// one call after it closes before the next can start.
    /// </summary>
    public void	Update()
	{
		switch(m_eCurAchievementState)
		{
		case EAchievement.None:
			ShowAchievementQueue();
			break;
		case EAchievement.Started:
			// Set one call after the panel appears; the Running state then waits for it to be
			// cleared.
			m_bIsAchievementRunning = true;
			m_eCurAchievementState = EAchievement.Running;
			break;
		case EAchievement.Running:
			if(m_bIsAchievementRunning == false)
			{
				anim.Stop("AchievementAnim");
				achievementPanel.SetActive (false);
				m_eCurAchievementState = EAchievement.Completed;
			}
			break;
		case EAchievement.Completed:
			m_eCurAchievementState = EAchievement.None;
			break;
		}
	}

	#region IEventListener
	/// <summary>
	/// Removes both listeners that the constructor added.
	/// </summary>
	public void	Destroy	()
	{
		UnRegisterEvents();
	}
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ACHIEVEMENT_ANIMATION_COMPLETED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ACHIEVEMENT_UPDATE_ALL_ACHIEVEMENTS, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ACHIEVEMENT_ANIMATION_COMPLETED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ACHIEVEMENT_UPDATE_ALL_ACHIEVEMENTS, this);
	}

	/// <summary>
	/// Animation completion clears the running flag, so the next Update in the Running state hides
	/// the panel; the update-all event pushes local progress to Google Play.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data) {
		switch (type)
		{
		case EventId.EVENT_ACHIEVEMENT_ANIMATION_COMPLETED:
			m_bIsAchievementRunning = false;
			break;

		case EventId.EVENT_ACHIEVEMENT_UPDATE_ALL_ACHIEVEMENTS:		
			UpdateAllAchievements();
			break;
		}
	}
	#endregion
}
