/*
 * Runs a resource-producing room on a ship tile. The constructor looks up the room's data, chooses
 * the resource it yields from the current upgrade cost entry, starts a construction timer and
 * subscribes to game events. Assigning a crew member starts a production timer. UpdateTimerBar,
 * when called, draws the bar and, once progress passes 10 percent, spawns a resource icon and XP
 * sprite; the icon is what makes a collect event act. Collecting goes through BoosAffectonRooms
 * into CollectResources, which pays a share of the upgrade's income in proportion to elapsed time
 * into HUDdisplay globals and static tallies, shows floating text removed by a 2.5 second timer,
 * and then either restarts or ends the assignment. Destroy must be called to remove the event
 * subscriptions made in the constructor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceRoom : Room, IEventListener
{
	/// <summary>
	/// Looked up by id in Init and also stored on the tile as its room data, so tile and room share
	/// one info object.
	/// </summary>
	public ResourceRoomInfo m_ptrIResourceRoomInfo = null;
	/// <summary>
	/// True from a successful crew assignment until collection ends it, a reassignment, a
	/// work-schedule confirmation or a stop; icon spawning and collection both require it.
	/// </summary>
	public bool m_bRoomAssigned = false;
	/// <summary>
	/// Set by TypeOfPowerGeneration; drives the resource type switch and the icon prefab path
	/// "UI/Prefabs/Powers/" plus this name. Empty string when no income field is positive, which
	/// blocks icon spawning.
	/// </summary>
	private string m_strPowerType = null;
    /// <summary>
    /// These statics are shared by every ResourceRoom: the room code of the most recent collection
    /// and running totals per resource kind.
    /// </summary>
    public static string CollectedRoomCode = null;
    public static int m_iCollectedCommand = 0;
    public static int m_iCollectResearch = 0;
    public static int m_iCollectPower = 0;
    public static int m_iCollectFleetBadge = 0;
	/// <summary>
	/// Scale applied to the resource icon; the two vectors below are the XP sprite size and an
	/// offset added to the icon's world position.
	/// </summary>
	private Vector3 m_v3IconSize = new Vector3(0.35f, 0.45f, 1f);
	private Vector3 m_v3XpSize = new Vector3(0.25f,0.25f,0.25f);
	private Vector3 m_v3IconPosOffset = new Vector3(15f, 5f, 0f); // offset
	/// <summary>
	/// Base amount from the most recent collection, before the 10 percent bonus; passed to the
	/// floating income text.
	/// </summary>
	private int earnedIncome = 0;
    private int earnedXp = 0;
    /// <summary>
    /// Bonus from an adjacent boost room, 10 percent of earnedIncome; reset to 0 once its text has
    /// been shown.
    /// </summary>
    private float extra = 0;
	/// <summary>
	/// 2.5 second timer whose destroyed event removes the floating collection text.
	/// </summary>
	private Timer timerDestroy;
	private GameObject bonusText;
	private GameObject XPText;
	private GameObject ExtraEarned;
	/// <summary>
	/// Grey backing tile under the tile's "Room" child; every bonus text is parented to it.
	/// </summary>
	private GameObject partialTile;
	/// <summary>
	/// Set when a "Bonus" text is spawned so the text cleanup also looks for and destroys it.
	/// </summary>
	private bool m_bisearnedextra = false;
	private float timerPercent;

    Avatar m_AssignedAvatar = null;
    RESOURCETYPE m_eResourcetype;
    public RESOURCETYPE getResourcetype()
    {
        return m_eResourcetype;
    }
	/// <summary>
	/// Static, keyed by room code: total collected by rooms with that code, bonus included, summed
	/// across all instances.
	/// </summary>
	public static Dictionary<string, int> m_RoomCollectedResources = new Dictionary<string, int>();
	public GameObject m_ptrIcon = null; 
	public GameObject m_ptrXpTextImage; 
	//************************************************************************************
	public ResourceRoom(Tile tile, string id)
	{
		// The tile must be set before Init, which reads its room type and writes room data onto
		// it.
		m_ptrITile = tile;
		Init(id);
		RegisterEvents();
		// Runs after Init because it switches on the power type Init computed; if Init skipped its
		// body, the type string is still null and no case matches.
		SetResourceType(id);
	}
	//************************************************************************************
	public void Init(string id)
	{

		// Every setup step is skipped for tiles that are not resource rooms.
		if(m_ptrITile.GetRoomType() == Tile.ERoomType.ResourceRoom)
		{
			m_ptrIResourceRoomInfo = UIController.GetSharedInstance().GetBaseRoom(id) as ResourceRoomInfo;
			base.Init(m_ptrIResourceRoomInfo);
			TypeOfPowerGeneration();

			m_ptrITile.m_RoomData = m_ptrIResourceRoomInfo;
			m_ptrITile.m_HotSpots = m_ptrIResourceRoomInfo.hotspots;	

			// Construction length comes from the cost table for this room id at the player's
			// current level.
			RoomCost roomdata = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(id, HUDdisplay.g_icurrentLevel);
			RoomConstruction(roomdata.cost.time);

			m_AssignedAvatar = null;
		}
	}
	// SetResourceType
	//-------------------------------------------------------------------------
	private void SetResourceType(string id)
	{
		// "Dilithium" has no case here, so a room producing badges keeps the default enum value.
		switch (m_strPowerType)
		{
		case "Command":
			m_eResourcetype = RESOURCETYPE.COMMAND;
			break;
		case "Research":
			m_eResourcetype = RESOURCETYPE.RESEARCH;
			break;
		case "Power":
			m_eResourcetype = RESOURCETYPE.POWER;
			break;
        case "FleetBadges":
            m_eResourcetype = RESOURCETYPE.FLEETBADGES;
            break;
		}
	}
	//************************************************************************************
	//This sets the power type and the timer bar color
	private void TypeOfPowerGeneration()
	{
		
		// Reads the upgrade entry for the current upgrade count inside the cost entry chosen by
		// GetRequiredCostDataIndex. Fields are checked in a fixed order: badges, command,
		// research, power, fleetBadges; the first positive one wins. Example: command 0, research
		// 5, power 3 gives "Research" and the research bar color.
		Cost requiredStruct = m_ptrIResourceRoomInfo.roomcost[GetRequiredCostDataIndex()].Upgrade[m_iUpgradeCount];

		if (requiredStruct.badges > 0)
		{
			m_strPowerType = "Dilithium";
			timerBarColor = timerBarDilithiumColor;
        }
        else if (requiredStruct.command > 0)
		{
            m_strPowerType = "Command";
			timerBarColor = timerBarCommandColor;
        }
        else if (requiredStruct.research > 0)
		{
			m_strPowerType = "Research";
			timerBarColor = timerBarResearchColor;
        }
        else if (requiredStruct.power > 0)
		{
			m_strPowerType = "Power";
			timerBarColor = timerBarPowerColor;
        }
        else if (requiredStruct.fleetBadges > 0)
        {
            m_strPowerType = "FleetBadges";
            timerBarColor = timerBarFleetBadgeColor;
        }
		else
			m_strPowerType = string.Empty;
	}
	//************************************************************************************
	public Color32 GetPowerColor()
	{
		
		// Returns whatever color the latest TypeOfPowerGeneration call chose.
		return (Color32)timerBarColor;
	}
	//------------------------------------------------------------------------------------
	public override void Destroy()
	{
		// Only removes event subscriptions; icon, XP sprite and timer bar objects are not
		// destroyed here.
		UnRegisterEvents();
	}
	//************************************************************************************
	public override void Update()
	{
		UpdateTimerBar();
	}
	//************************************************************************************
	public void ResourceRoomAssignment( Avatar assignedAvatar = null, int startTime = 0)
	{
		

		// With no avatar given, the closest free crew member along a path to this tile is chosen;
		// that may return null.
		if (assignedAvatar == null)
		{
			m_AssignedAvatar = CharacterControl.SharedInstance().SetClosestFreeCrewMemberOnPath(m_ptrITile);
		}
		else
		{
			m_AssignedAvatar = assignedAvatar;
		}
		if (m_AssignedAvatar != null)
		{	
			// Clears the crew from the tile the avatar came from before attaching it here.
			m_AssignedAvatar.GetOriginTile().setAssignedCrew(null);
			// Recomputed because the upgrade count may have changed since construction.
			TypeOfPowerGeneration();

			RoomCost roomdata = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(Map.GetRoomCodefromOTFrameName(m_ptrITile), HUDdisplay.GetCurrentLevel());

			// startTime 0 means start now; any other value resumes production from a saved
			// timestamp.
			int time = startTime == 0 ? TimerController.SharedInstance().GetTimeStamp() : startTime;

			// Upgrade level is 1-based, so level 1 reads entry 0. The reference returned by
			// AddTimer is overwritten right away by the one StartTimerFromTimeStamp returns, and
			// later events compare against that one.
			m_tileTimer = TimerController.SharedInstance().AddTimer(roomdata.Upgrade[m_ptrITile.getUpgradeLevel() - 1].time, Const.NOTIFICATION_TYPE.OFFICER_ASSIGN, m_ptrITile);
			m_tileTimer = TimerController.SharedInstance().StartTimerFromTimeStamp(time,roomdata.Upgrade[m_ptrITile.getUpgradeLevel() - 1].time);


			// With this false, the timer-destroyed event keeps the bar at full and unassigns the
			// crew instead of discarding bar and timer.
			m_bDestroyTimerBarAutomatically = false;
			m_bRoomAssigned = true;
			m_ptrITile.setTileState(Tile.ETileState.ResourceAssign);
			m_ptrITile.setAssignedCrew(m_AssignedAvatar);
            ResetBlockNo();
			InstantiateItems();
		}
		else
		{
			
			// No crew found: nothing changes on the room; an OK popup of type NO_CREW_AVAILABLE is
			// requested instead.
			Hashtable data = new Hashtable();
			data.Add("id", ( int ) Const.OK_POPUP_TYPE.NO_CREW_AVAILABLE );
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_OKPOPUPS, data);
		}
	}
	//************************************************************************************
	public void ResourceRoomReassignment()
	{
		// Requires a live m_tileTimer; after this the room holds no timer or avatar until the next
		// assignment.
		Object.Destroy (m_ptrTimerBar);
		m_tileTimer.SetRemainingTimetoCurrent(m_ptrITile);
		m_tileTimer = null;
		m_AssignedAvatar = null;
	}
	private void SpawnBonusTxt(string name, Vector3 position, string text, Tile tilePtr, Color32 textColor)
	{
		// partialTile must already exist, since every text is parented to it; callers create it
		// through GenerateResourceTextWithBackGround first.
		bonusText = GameObject.Instantiate(Resources.Load("UI/Prefabs/BonusText")) as GameObject;
		bonusText.GetComponent<TextMesh>().characterSize = 0.05f;
			bonusText.name = name;
			bonusText.transform.parent = partialTile.transform;
			bonusText.transform.localPosition = new Vector3(position.x, position.y, position.z);
			bonusText.transform.localScale = Const.BONUSTEXT_SCALE;
			bonusText.GetComponent<TextMesh>().text = text;
			bonusText.GetComponent<TextMesh>().color = (Color)textColor;
			bonusText.GetComponent<TextMesh>().fontSize = 44;
			bonusText.GetComponent<TextMesh>().offsetZ = -350f;
	}
	private void GenerateResourceTextWithBackGround(Tile tilePtr)
	{
		 // Created under the tile's "Room" child at z -300 and named "GreyTile" so the cleanup can
		 // find it by name.
		 partialTile = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/GreyTile");
			partialTile.transform.parent = tilePtr.m_pGameObjectPtr.transform.FindChild("Room");
			partialTile.transform.localPosition = new Vector3(0f, 0f, -300f);
			partialTile.name = "GreyTile";
	}
	private void SetBonusTxt(Tile tilePtr, int textCnt,int xp, int extra, Color32 textColor)
	{
		// The backing tile is made only if at least one value is positive; callers pass -1 for
		// extra when there is no bonus.
		if((textCnt > 0)||(extra > 0)||(xp > 0))
		GenerateResourceTextWithBackGround(tilePtr);
		float position = 0f;
		// Vertical layout depends on which texts appear. Example: income 100, XP 5, bonus 10 puts
		// income at 75, XP at -5 and bonus at -85; income and XP alone put them at 54 and -34.
		if (textCnt > 0)
		{
			string str = "+"+textCnt;
			if(xp > 0 && extra <=0)
			{position = 54f;}
			else if (xp <=0 && extra > 0)
			{position = 54f;}
			else if(xp>0 && extra > 0)
			{position = 75f;}
			SpawnBonusTxt("BonusText",new Vector3(0f, position, 0f),str, tilePtr, textColor);
		}
		if (extra > 0)
		{	
			position = 0f;
			if(textCnt > 0 && xp <= 0 )
			{position = -34f;}
			else if(textCnt <= 0 && xp > 0)
			{position = -34f;}
			else if(textCnt > 0 && xp > 0)
			{position = -85f;}
		string str = "+"+extra + " Bonus";
		SpawnBonusTxt("ExtraEarned",new Vector3(0f,position, 0f), str, tilePtr, textColor);
		m_bisearnedextra = true;
		}
		if(xp > 0)
		{
		position = 0f;
			if(textCnt > 0 && extra <= 0)
			{position = -34f;}
			else if(textCnt > 0 && extra > 0)
			{position = -5f;}
			else if(textCnt <= 0 && extra > 0) 
			{position = 54f;}
		//red text color
		textColor = new Color32(255,227,227,255);
		string str = "+"+xp + " XP";
		SpawnBonusTxt("XPText",new Vector3(0f, position, 0f), str, tilePtr, textColor);
		}
		//destroy bonus after 2.5 seconds
		if (timerDestroy != null)
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED, timerDestroy);

		timerDestroy = TimerController.SharedInstance().AddTimer(2.5f, Const.NOTIFICATION_TYPE.NONE);

	}
	//-----------------------------------------------------------
	//this is for Room Construction completion
	private void RoomConstruction( float timevalue)
	{
		// Construction timer linked to this tile; base.RoomConstruction(true) then takes over the
		// construction display.
		m_tileTimer = TimerController.SharedInstance().AddTimer( timevalue, Const.NOTIFICATION_TYPE.ROOM_CONSTRUCTION, m_ptrITile);
		base.RoomConstruction(true);
		if(MainDriver.g_bIsShipTutorialRunning)
		{
			// During the ship tutorial construction waits until a speed-up step advances it.
			m_tileTimer.PauseTimer();
		}

	}
	//This is to show green power bar and icons in tutorial as the time
	protected void  ShowresourceBarfortutorial()
	{
		// Forced to 20 so the progress threshold always passes; the icon then depends only on no
		// icon existing, the room being assigned and a non-empty power type.
		timerPercent = 20f;
		if (timerPercent > 10f && m_ptrIcon == null && m_bRoomAssigned == true && m_strPowerType != string.Empty)
		{
			m_ptrIcon = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/"+m_strPowerType);
			if(m_ptrITile.getTileGameObject().transform.FindChild("Room") != null)
			{
				m_ptrIcon.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room").transform; 
			}
			
			m_ptrIcon.transform.localScale = m_v3IconSize;
			GameObject.Destroy (m_ptrIcon.GetComponent<Rigidbody>());
			GameObject.Destroy (m_ptrIcon.GetComponent<BoxCollider>());
			// Icon sits a quarter of the tile's world scale right of and above its centre, 2 units
			// nearer the camera, plus the fixed offset.
			m_ptrIcon.transform.position = new Vector3( m_ptrITile.getTileGameObject().transform.position.x + m_ptrITile.getTileGameObject().transform.lossyScale.x / 4f, 
			                                                 m_ptrITile.getTileGameObject().transform.position.y + m_ptrITile.getTileGameObject().transform.lossyScale.y / 4f, m_ptrITile.getTileGameObject().transform.position.z - 2f) + m_v3IconPosOffset;
			
			m_ptrXpTextImage = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/OT_XP"); 
			if(m_ptrITile.getTileGameObject().transform.FindChild("Room") != null)
			{
				m_ptrXpTextImage.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room").transform; 
			}
			m_ptrXpTextImage.GetComponent<OTAnimatingSprite>().size = new Vector2(m_v3XpSize.x,m_v3XpSize.y);
			m_ptrXpTextImage.GetComponent<OTAnimatingSprite>().position = new Vector2(-0.37f, 0.29f);
			m_ptrXpTextImage.GetComponent<OTAnimatingSprite>().depth = (int)(m_ptrITile.getTileGameObject().transform.position.z - 2f);
		}
	}
	protected override void UpdateTimerBar()
	{
		// In the tutorial an assigned room shows the base tutorial bar; everywhere else the normal
		// base bar is updated.
		if(MainDriver.g_bIsShipTutorialRunning && m_ptrITile.getTileState() == Tile.ETileState.ResourceAssign)
		{
			base.Resourcebarfortutorial();
		}
		else 
			base.UpdateTimerBar();

		if (m_tileTimer != null)
		{
			if(!MainDriver.g_bIsShipTutorialRunning)
			{	
					// Progress in percent. Example: current 30000 of 240000 gives 12.5, which
					// passes the 10 percent check and spawns the icon.
					timerPercent = m_tileTimer.GetCurrentTime() / m_tileTimer.GetDuration() * 100f;
					// add power image 
					if (timerPercent > 10f && m_ptrIcon == null && m_bRoomAssigned == true && m_strPowerType != string.Empty)
					{
						m_ptrIcon = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/"+m_strPowerType);
						if(m_ptrITile.getTileGameObject().transform.FindChild("Room") != null)
						{
							m_ptrIcon.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room").transform; 
						}
						
						m_ptrIcon.transform.localScale = m_v3IconSize;
						// Physics components are removed so the icon is display only.
						GameObject.Destroy (m_ptrIcon.GetComponent<Rigidbody>());
						GameObject.Destroy (m_ptrIcon.GetComponent<BoxCollider>());
						m_ptrIcon.transform.position = new Vector3( m_ptrITile.getTileGameObject().transform.position.x + m_ptrITile.getTileGameObject().transform.lossyScale.x / 4f+0.0373291f, 
						                                                 m_ptrITile.getTileGameObject().transform.position.y + m_ptrITile.getTileGameObject().transform.lossyScale.y / 4f+0.0586643f, 
						                                                 m_ptrITile.getTileGameObject().transform.position.z - 2f) + m_v3IconPosOffset;
						
						 // spawn XP image
							m_ptrXpTextImage = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/OT_XP"); 
							if(m_ptrITile.getTileGameObject().transform.FindChild("Room") != null)
							{
								m_ptrXpTextImage.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room").transform; 
							}
							m_ptrXpTextImage.GetComponent<OTAnimatingSprite>().size = new Vector2(m_v3XpSize.x,m_v3XpSize.y);
							m_ptrXpTextImage.GetComponent<OTAnimatingSprite>().position = new Vector2(-0.37f, 0.29f);
							m_ptrXpTextImage.GetComponent<OTAnimatingSprite>().depth = (int)(m_ptrITile.getTileGameObject().transform.position.z - 2f);
					}
			}
			else
			{

				// In the tutorial the icon appears regardless of real timer progress.
				ShowresourceBarfortutorial();
			}
		}	
	}
	private void CollectResources( bool sideByboost, int boostCnt , RoomCost roomCost)
	{
		// Upgrade level is 1-based, so the entry at level minus one gives payout, duration and XP.
		Cost requiredStruct = roomCost.Upgrade[m_ptrITile.getUpgradeLevel() - 1];

		float fCompleteTime = requiredStruct.time;
		int income = 0;
		// The cast applies to the current time before dividing by 1000, so the division is integer
		// and drops the remainder; a negative result is raised to 0.
		int incomeFromTime = (int) m_tileTimer.GetCurrentTime() / 1000;
		incomeFromTime = incomeFromTime >= 0 ? incomeFromTime : 0; 

		if (requiredStruct.badges > 0)
		{
			
			resourceTextColor = timerBarDilithiumColor;
			income = roomCost.Upgrade[m_ptrITile.getUpgradeLevel() - 1].badges;
			// int divided by float gives a fractional ratio. Example: 1800 elapsed of 3600 with
			// income 100 yields 50; the cap below stops it exceeding the full income.
			earnedIncome = (int)((incomeFromTime/fCompleteTime)*income);
			if(earnedIncome > income)
			{
				earnedIncome = income;
			}


			// Badge income gets no doubling, no adjacency bonus and no static tallies, unlike the
			// other resources.
			HUDdisplay.g_iDilithium += earnedIncome;
        }
		else if (requiredStruct.command > 0)
		{	
		
			resourceTextColor = timerBarCommandColor;
			income = roomCost.Upgrade[m_ptrITile.getUpgradeLevel() - 1].command;
			earnedIncome = (int)((incomeFromTime/fCompleteTime)*income);
            if (MainDriver.g_bIsShipTutorialRunning)
            {
                // The tutorial minimum of 80 is applied before the cap, so a room whose full
                // income is below 80 still pays only its full income.
                if (earnedIncome < 80) // to speed up tutorial
                {
                    earnedIncome = 80;
                }
            }
			if(earnedIncome > income)
			{
				earnedIncome = income;
			}
			// Either boost flag at 2 doubles the payout; this branch sets the before-complete flag
			// to 1 in both cases, the other resources only in the second.
			if(m_ptrITile.m_bboost6Henable == 2)
			{
				earnedIncome *= 2;
				m_ptrITile.m_boost6hResourceAssignBeforeComplete6h = 1;
			}
			else if(m_ptrITile.m_boost6hResourceAssignBeforeComplete6h == 2)
			{
				earnedIncome *= 2;
				m_ptrITile.m_boost6hResourceAssignBeforeComplete6h = 1;
			}
			if(sideByboost)
			{
				// Integer arithmetic before storing into the float. Example: 55 earned gives 550 /
				// 100 = 5 bonus.
				extra = (10 * earnedIncome)/100;
			}
			else
                extra = 0f;
            // The same total, income plus bonus, goes to the HUD value, the static per-resource
            // tally and the per-room-code dictionary.
            HUDdisplay.g_iCommand += (earnedIncome + (int)extra);
            m_iCollectedCommand += (earnedIncome + (int)extra);
			if(m_RoomCollectedResources.ContainsKey(m_ptrIRoomInfo.roomCode))
				m_RoomCollectedResources[m_ptrIRoomInfo.roomCode] += earnedIncome + (int)extra;
			else
				m_RoomCollectedResources.Add(m_ptrIRoomInfo.roomCode  , earnedIncome + (int)extra);
			CollectedRoomCode = m_ptrIRoomInfo.roomCode;
			AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.ROOM,Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT,Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMMAND);
        }
		else if (requiredStruct.research > 0)
		{	
			
			resourceTextColor = timerBarResearchColor;
			income = roomCost.Upgrade[m_ptrITile.getUpgradeLevel() - 1].research;
			earnedIncome = (int)((incomeFromTime/fCompleteTime)*income);
			if(earnedIncome > income)
			{
				earnedIncome = income;
			}
			if(m_ptrITile.m_bboost6Henable == 2)
			{
				earnedIncome *= 2;
			}
			else if(m_ptrITile.m_boost6hResourceAssignBeforeComplete6h == 2)
			{	
				earnedIncome *= 2;
				m_ptrITile.m_boost6hResourceAssignBeforeComplete6h = 1;
			}
			if(sideByboost)
			{
				extra = (10 * earnedIncome)/100;
			}
			else 
				extra = 0f;
            HUDdisplay.g_iResearch += (earnedIncome + (int)extra);
            m_iCollectResearch += (earnedIncome + (int)extra);
            if (m_RoomCollectedResources.ContainsKey(m_ptrIRoomInfo.roomCode))
				m_RoomCollectedResources[m_ptrIRoomInfo.roomCode] += earnedIncome + (int)extra;
			else
				m_RoomCollectedResources.Add(m_ptrIRoomInfo.roomCode  , earnedIncome + (int)extra);
			CollectedRoomCode = m_ptrIRoomInfo.roomCode;
			AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.ROOM,Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT,Achievements.ACHIEVEMENT_CURRENCY_TYPE.RESEARCH);
        }
		else if (requiredStruct.power > 0)
		{
			
			resourceTextColor = timerBarPowerColor;
			income = roomCost.Upgrade[m_ptrITile.getUpgradeLevel() - 1].power;
			earnedIncome = (int)((incomeFromTime/fCompleteTime)*income);
			if(earnedIncome > income)
			{
				earnedIncome = income;
			}
			if(m_ptrITile.m_bboost6Henable == 2)
			{
				earnedIncome *= 2;
			}
			else if(m_ptrITile.m_boost6hResourceAssignBeforeComplete6h == 2)
			{
				earnedIncome *= 2;
				m_ptrITile.m_boost6hResourceAssignBeforeComplete6h = 1;
			}
			if(sideByboost)
			{
				extra = (10 * earnedIncome)/100;
			}
			else 
				extra = 0f;
            HUDdisplay.g_iPower += (earnedIncome + (int)extra);
            m_iCollectPower += (earnedIncome + (int)extra);
            if (m_RoomCollectedResources.ContainsKey(m_ptrIRoomInfo.roomCode))
				m_RoomCollectedResources[m_ptrIRoomInfo.roomCode] += earnedIncome + (int)extra;
			else
				m_RoomCollectedResources.Add(m_ptrIRoomInfo.roomCode  , earnedIncome + (int)extra);
			CollectedRoomCode = m_ptrIRoomInfo.roomCode;
            AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.ROOM,Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT,Achievements.ACHIEVEMENT_CURRENCY_TYPE.POWER);
        }
        else if (requiredStruct.fleetBadges > 0)
        {
            resourceTextColor = timerBarFleetBadgeColor;
            income = roomCost.Upgrade[m_ptrITile.getUpgradeLevel() - 1].fleetBadges;
            earnedIncome = (int)((incomeFromTime / fCompleteTime) * income);
            if (earnedIncome > income)
            {
                earnedIncome = income;
            }
            if (m_ptrITile.m_bboost6Henable == 2)
            {
                earnedIncome *= 2;
            }
            else if (m_ptrITile.m_boost6hResourceAssignBeforeComplete6h == 2)
            {
                earnedIncome *= 2;
                m_ptrITile.m_boost6hResourceAssignBeforeComplete6h = 1;
            }
            if (sideByboost)
            {
                extra = (10 * earnedIncome) / 100;
            }
            else
                extra = 0f;
            HUDdisplay.g_iFleetBadges += (earnedIncome + (int)extra);
            m_iCollectFleetBadge += (earnedIncome + (int)extra);
            if (m_RoomCollectedResources.ContainsKey(m_ptrIRoomInfo.roomCode))
                m_RoomCollectedResources[m_ptrIRoomInfo.roomCode] += earnedIncome + (int)extra;
            else
                m_RoomCollectedResources.Add(m_ptrIRoomInfo.roomCode, earnedIncome + (int)extra);
            CollectedRoomCode = m_ptrIRoomInfo.roomCode;
            AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.ROOM, Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT, Achievements.ACHIEVEMENT_CURRENCY_TYPE.FLEETBADGES);
        }
        int xpIncome = roomCost.Upgrade[m_ptrITile.getUpgradeLevel() - 1].points;
        // XP follows the same time ratio as income; the tutorial minimum of 2 is applied before
        // the cap at the full XP value.
        int XPEarned = (int)(((float)incomeFromTime/fCompleteTime)*xpIncome);
        if (MainDriver.g_bIsShipTutorialRunning)
        {
            if (XPEarned < 2)
            {
                XPEarned = 2;
            }
        
        }
        if (XPEarned > xpIncome)
        {
            XPEarned = xpIncome;
        }

        HUDdisplay.g_iXP += XPEarned;
        // Passing -1 for no bonus keeps the bonus text out and leaves the other texts in their
        // two-text positions.
        if (extra > 0) //show extra also
        {
            SetBonusTxt(m_ptrITile, earnedIncome, XPEarned, (int)extra, resourceTextColor);
            extra = 0; // when done reset extra
        }
        else //no extra
        {
            SetBonusTxt(m_ptrITile, earnedIncome, XPEarned, -1, resourceTextColor);

        }
        //update top bar score
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCORE_UPDATE, m_ptrITile);

        // Time remaining: the timer restarts and the bar's children are reactivated, so the crew
        // keeps working. Otherwise the assignment ends, the tile becomes Occupied and its crew is
        // cleared.
        if (m_tileTimer.GetTimeRemaining() > 0)
        {
            m_tileTimer.Reset();
            ResetBlockNo();
            for (int i = 0; i < m_ptrTimerBar.transform.childCount; i++)
            {
                m_ptrTimerBar.transform.GetChild(i).gameObject.SetActive(true);

            }
        }
        else if (m_tileTimer.GetTimeRemaining() <= 0)
        {
            m_ptrITile.setTileState(Tile.ETileState.Occupied);
            m_bRoomAssigned = false;
            Object.Destroy(m_ptrTimerBar);
            m_ptrTimerBar = null;

            m_ptrITile.setAssignedCrew(null);
        }
        // Icon and XP sprite go in both cases, so the next collection needs fresh progress past 10
        // percent.
        Object.Destroy(m_ptrIcon);
		m_ptrIcon = null;
		Object.Destroy (m_ptrXpTextImage);
		m_ptrXpTextImage = null;
	}
	private void DestroyCollectResourcesfortutorial()
	{
		// Ends the assignment outright after a tutorial collection, regardless of remaining time,
		// and announces the crew as unassigned.
		m_bRoomAssigned = false;
		Object.Destroy(m_ptrTimerBar);
		m_tileTimer = null;
		m_ptrITile.setTileState(Tile.ETileState.Occupied);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_UNASSIGNED, m_AssignedAvatar);
		m_AssignedAvatar = null;

	}
	//************************************************************************************
	public void RegisterEvents()
	{
		// Every listener gets every event of these ids, so each handler case checks that the event
		// concerns this room's tile. Each id here is removed in UnRegisterEvents.
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ASSIGN_ROOM, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_COLLECT_RESOURCES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMUPGRADATION_SPEEDUP,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ROOMREPAIR,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMREPAIRING_SPEEDUP, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REASSIGN_ROOM, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_WORKSCHEDULEPOPUP_CLICKYES,this);
	}
	//************************************************************************************
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_COLLECT_RESOURCES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ASSIGN_ROOM, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ROOMREPAIR, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMREPAIRING_SPEEDUP,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REASSIGN_ROOM, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_WORKSCHEDULEPOPUP_CLICKYES,this);
	}
	//measure the boost efeect on tiles
	private void BoosAffectonRooms(Tile m_ptrITile)
	{
		// The parameter has the same name as the field and hides it within this method.
		bool aroundAreasboosted = false;
		RoomCost roomdata = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(Map.GetRoomCodefromOTFrameName( m_ptrITile), HUDdisplay.GetCurrentLevel());
		// With boost tiles around, the bonus applies only when the tile is directly beside a boost
		// room, and nothing is collected unless the room on the tile has this room's resource
		// type.
		if(Map.GetSharedInstance().GetBoostAroundTiles(m_ptrITile).Count > 0)
		{	
			if(Map.GetSharedInstance().isBesideBoostRoom(m_ptrITile))
			{
				aroundAreasboosted = true;
			}
			ResourceRoom tileRoom = m_ptrITile.m_ptrICurrentRoom as ResourceRoom;
			if(m_eResourcetype == tileRoom.m_eResourcetype)
			CollectResources(aroundAreasboosted, Map.GetSharedInstance().GetBoostAroundTiles(m_ptrITile).Count, roomdata);
		}
		else
		CollectResources(aroundAreasboosted, 0, roomdata);
	}
	//************************************************************************************
	public void Event_Handler_Callback( EventId type, object data)
	{

		switch(type)
		{
		case EventId.EVENT_TIMER_DESTROYED:
			// This room's production or construction timer ended. With automatic destruction, as
			// set by construction, bar and timer are discarded. After assignment the bar is shown
			// full and the crew unassigned, while the timer stays so a later collection can read
			// it.
			if (m_tileTimer != null && (Timer)data == m_tileTimer)
			{
				if (m_bDestroyTimerBarAutomatically)
				{
					Object.Destroy(m_ptrTimerBar);
					m_tileTimer = null;
				}
				else
				{

					if(m_ptrTimerBar != null)
						m_ptrTimerBar.transform.GetChild(0).GetComponent<OTClipSprite>().clipFactor = 1f;
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_UNASSIGNED, m_AssignedAvatar);
					// Leaves the move menu for the main menu, except during the tutorial.
					if(UIController.GetSharedInstance().m_ptrMoveMenu.activeSelf && !MainDriver.g_bIsShipTutorialRunning)
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
					m_AssignedAvatar = null; 

				}
			}
			// The floating-text timer ended: the grey backing tile and the texts are found by name
			// under "Room" and destroyed; texts parented to the grey tile go with it.
			if(timerDestroy != null && (Timer) data == timerDestroy)
			{
				Transform roomChild = null;
				if(m_ptrITile != null && m_ptrITile.m_pGameObjectPtr != null)
					roomChild = m_ptrITile.m_pGameObjectPtr.transform.FindChild("Room");
				if(roomChild != null)
				{
					if(roomChild.FindChild("GreyTile") != null)
					partialTile = roomChild.FindChild("GreyTile").gameObject;
					if( roomChild.FindChild("XPText") != null)
					XPText = roomChild.FindChild("XPText").gameObject;
				}
					if (m_bisearnedextra)
					{
					if (roomChild != null && roomChild.FindChild("ExtraEarned") != null)
						Object.Destroy(roomChild.FindChild("ExtraEarned").gameObject);
						m_bisearnedextra = false;
					}
				if(partialTile != null)
					Object.Destroy(partialTile);
				if(XPText != null)
					Object.Destroy (XPText);
				timerDestroy = null;
			}
			break;
		case EventId.EVENT_COLLECT_RESOURCES:
            
            // Acts only once the icon exists, that is past 10 percent progress, for this tile
            // while a crew is assigned.
            if ( m_ptrIcon != null && (Tile)data == m_ptrITile && m_bRoomAssigned )
            {
                Debug.Log(m_ptrITile + ", icon: " + m_ptrIcon);
                BoosAffectonRooms(m_ptrITile);
				Hashtable collectData = new Hashtable();
				collectData.Add("tile", m_ptrITile);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_COLLECT, collectData);
			// In the tutorial the assignment always ends after one collection and the tutorial
			// moves to its next step.
			if (MainDriver.g_bIsShipTutorialRunning)
            {
                DestroyCollectResourcesfortutorial();
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
            }
		}
		break;
		case EventId.EVENT_WORKSCHEDULEPOPUP_CLICKYES:
			Hashtable dataparameter = data as Hashtable;
			Tile tilePtr = dataparameter["tile"] as Tile;
			// Confirming the work schedule removes bar, icon and XP sprite of the tile's room, but
			// only while that room has a timer.
			if ((m_ptrITile == tilePtr) && (tilePtr.m_ptrICurrentRoom.GetTileTimer() != null))
			{
				Object.Destroy(tilePtr.m_ptrICurrentRoom.GetTimerBarObject());
				Object.Destroy((tilePtr.m_ptrICurrentRoom as ResourceRoom).m_ptrIcon);
				Object.Destroy((tilePtr.m_ptrICurrentRoom as ResourceRoom).m_ptrXpTextImage);
				m_bRoomAssigned = false;
			}
			break;
		case EventId.EVENT_STOP_RESOURCES:
			if( m_ptrITile == (Tile)data)
			{
				
				m_ptrIcon = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/"+m_strPowerType);
				m_ptrIcon.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room").transform; 
				GameObject.Destroy (m_ptrIcon.GetComponent<Rigidbody>());
				GameObject.Destroy (m_ptrIcon.GetComponent<BoxCollider>());
				m_ptrIcon.transform.position = new Vector3( m_ptrITile.getTileGameObject().transform.position.x + m_ptrITile.getTileGameObject().transform.lossyScale.x / 4f+0.0373291f, 
				                                                 m_ptrITile.getTileGameObject().transform.position.y + m_ptrITile.getTileGameObject().transform.lossyScale.y / 4f+0.0586643f, 
				                                                 m_ptrITile.getTileGameObject().transform.position.z - 2f) + m_v3IconPosOffset;
				m_ptrXpTextImage = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/OT_XP"); 
				m_ptrXpTextImage.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room").transform; 
				m_ptrXpTextImage.GetComponent<OTAnimatingSprite>().size = new Vector2(m_v3XpSize.x,m_v3XpSize.y);
				m_ptrXpTextImage.GetComponent<OTAnimatingSprite>().position = new Vector2(m_ptrITile.getTileGameObject().transform.position.x - m_ptrITile.getTileGameObject().transform.lossyScale.x / 4f, 
				                                                                          m_ptrITile.getTileGameObject().transform.position.y + m_ptrITile.getTileGameObject().transform.lossyScale.y / 4f);
				
				m_ptrXpTextImage.GetComponent<OTAnimatingSprite>().depth = (int)(m_ptrITile.getTileGameObject().transform.position.z - 2f);
				
			Object.Destroy(m_ptrIcon);
			m_ptrIcon = null;
			Object.Destroy (m_ptrXpTextImage);
			m_ptrXpTextImage = null;
				// A stop returns the tile to Normal and ends the assignment.
				m_bRoomAssigned = false;
				m_ptrITile.setTileState(Tile.ETileState.Normal);
			}
			break;
		case EventId.EVENT_REASSIGN_ROOM:
			if ( m_ptrITile == (Tile)data)
			{
				// Pays out what has accrued so far before the timer and avatar are dropped.
				BoosAffectonRooms(m_ptrITile);
				m_bRoomAssigned = false;
				m_ptrITile.setTileState(Tile.ETileState.Occupied);
				ResourceRoomReassignment();
                //if save is completed
                if (MainDriver.GetSharedInstance()._gameLoadedCompletely)
                {
                    SessionManager.SharedInstance().AddPlacedObject(m_ptrITile);
                }
			}
			break;
		case EventId.EVENT_ASSIGN_ROOM:
			if ( m_ptrITile == (Tile)data)
			{
				// Always picks the closest free crew and starts the timer at the current time.
				ResourceRoomAssignment(null, 0);
                //if save is completed
                if (MainDriver.GetSharedInstance()._gameLoadedCompletely)
                {
                    SessionManager.SharedInstance().AddPlacedObject(m_ptrITile);
                }
			}
			break;
		case EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP:
			Hashtable dataObj = (Hashtable)data;
			Tile tptr = dataObj["tile"] as Tile;
			if ( m_ptrITile == (Tile)tptr)
			{
                // In the tutorial the "dil" value from the event data is parsed and passed to
                // HUDdisplay.ChangeCostValues before base.SpeedUp; otherwise the remaining time is
                // set through the base helper.
                if(MainDriver.g_bIsShipTutorialRunning)
                {
                	int m_idil = int.Parse(dataObj["dil"].ToString());
                	HUDdisplay.ChangeCostValues(false,0,0,0,m_idil,0,0);
                	base.SpeedUp(tptr);
                }
                else
                	base.SpeedUpforSettimeRemain(tptr);
            }
			break;
		case EventId.EVENT_ROOMUPGRADATION_SPEEDUP:
			Hashtable dataroomUpgradation = (Hashtable)data;
			Tile tileRoomUpgradation = dataroomUpgradation["tile"] as Tile;
			if ( m_ptrITile == (Tile)tileRoomUpgradation)
			{
                // Speeding up an upgrade takes the tile's upgrade timer as this room's timer and
                // ends the crew assignment.
                m_bRoomAssigned = false;
				m_tileTimer = tileRoomUpgradation.timeToupgrade;
				m_tileTimer.SetRemainingTimetoCurrent(m_ptrITile);
			}
			break;
		case EventId.EVENT_ROOMREPAIRING_SPEEDUP:
			Hashtable dataroomRepairing = (Hashtable)data;
			Tile tileroomRepairing = dataroomRepairing["tile"] as Tile;
                if (m_ptrITile == (Tile)tileroomRepairing)
                {
                    // Repair speed-up adopts the tile's repair timer the same way, without
                    // touching the assignment.
                    m_tileTimer = tileroomRepairing.timeTorepair;
                    m_tileTimer.SetRemainingTimetoCurrent(m_ptrITile);
                }
			break;
		// Repair and upgrade start events are received but change nothing here.
		case EventId.EVENT_INITIATE_ROOMREPAIR :
		break;
		case EventId.EVENT_INITATE_ROOMUPGRADE :
		break;
        }
	}
}
