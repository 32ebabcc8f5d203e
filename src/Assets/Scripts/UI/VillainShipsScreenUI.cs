/*
 * Builds and updates the rows of a room-construction scroll list and a row of sick-officer icons,
 * using NGUI widgets found by child name in instantiated prefabs. Each ScrollItem clones a row
 * prefab, caches its labels and sprites, and fills them from a BaseRoom. Its checks compare the
 * built count in Map.m_pszRoomcount with the RoomExpansion limits that RoomCostHelper returns for
 * either the map expansion level or the player level, and they switch the row's max-limit and
 * requires notices to match. checkRequiresRoomsExist must run before enableRequiresRooms, because
 * it stores the required room code and shortfall that the notice prints. SickOfficerItem lays out
 * one icon per sick officer in a horizontal line.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the room list. Its widget references are looked up once in the constructor and reused
/// by every check, so the prefab's child names and nesting must match the FindChild paths used
/// there.
/// </summary>
public class ScrollItem
{
    private GameObject scrollitem;	
    private UILabel m_ptrUIlabeldesc;	
    public UILabel m_ptrUIlabelPowerdesc;
    public UILabel m_ptrDisable;
    private UILabel m_ptrCode;
    public UILabel m_ptrDilithiumLabel;
    public UISprite m_ptrImage;
	private GameObject m_ptremptyRoomobject;

    // upgrade costs panel
    public UILabel m_ptrUIlabelResearchNo;                                
    public UILabel m_ptrUIlabelCommandNo;
    public UILabel m_ptrUIlabelPowerNo;

    public GameObject m_ptrGameObjenable;
    public GameObject m_ptrGameObjdisable;

    // these gameobjects manage resources
    public GameObject m_ptrCommandSprite;
    public GameObject m_ptrResearchSprite;
    public GameObject m_ptrPowerSprite;
    public GameObject m_ptrFleetBadgeSprite;

    public GameObject m_ptrdilithiumCost;
    public GameObject m_ptrMaxLimitReached;
    public GameObject m_ptrRequiresRooms;

    public UILabel m_ptrlblRequireRooms;

    private UISprite m_ptrDetectionLine;
    public UISprite m_ptrLockedImage;
	public RoomCost m_roomCost;
    /// <summary>
    /// Scratch built count, overwritten by each check that reads Map.m_pszRoomcount; it is 0 when
    /// the room code has no entry.
    /// </summary>
    private int cnt;
    private bool m_bchkRequireRooms;
    /// <summary>
    /// Set by checkRequiresRoomsExist, first to the size of the required list and then to the
    /// shortfall when the requirement is unmet; enableRequiresRooms prints it.
    /// </summary>
    private int requiredRoomsCnt;
    /// <summary>
    /// Room code taken from the text after the first '-' of the first required-list entry;
    /// enableRequiresRooms looks up its label.
    /// </summary>
    private string requiredRoomcode;

    //variable check max limit
    private bool m_bchkMaxlimit;

    /// <summary>
    /// The name of objparent's parent picks the detection line colour. The object four parents
    /// above objparent must carry EmptyRoomClickAction, since the Exclamation button's click is
    /// wired to its OnClickExclamation.
    /// </summary>
    public ScrollItem(GameObject objparent, Vector3 pos, BaseRoom m_baseRoomData, Object _scrollItemObj)
    {
        scrollitem = GameObject.Instantiate(_scrollItemObj) as GameObject;
        scrollitem.transform.parent = objparent.transform;
        scrollitem.transform.localScale = Vector3.one;
        scrollitem.name = m_baseRoomData.roomLabel;

        // On iPad resolution this scale replaces the unit scale set just above.
        if (ScreenResolution.g_bIsiPadResolution)
        {
            scrollitem.transform.localScale = Const.ROOM_ITEM_SCALE_IPAD;
        }

        scrollitem.transform.localPosition = pos;
        scrollitem.transform.tag = "Roomscroll";

        m_ptremptyRoomobject = objparent.transform.parent.parent.parent.parent.gameObject;

        EventDelegate ed = new EventDelegate(m_ptremptyRoomobject.GetComponent<EmptyRoomClickAction>(),"OnClickExclamation");
        scrollitem.transform.FindChild("Exclamation").GetComponent<UIButton>().onClick.Add(ed);

        m_ptrUIlabeldesc = scrollitem.transform.FindChild("UILabelDescription").GetComponent<UILabel>();									
        m_ptrUIlabelPowerdesc = scrollitem.transform.FindChild("UILabelPowerDescription").GetComponent<UILabel>();									
        m_ptrDisable = scrollitem.transform.FindChild("UIdisable").transform.FindChild("lbl_level").GetComponent<UILabel>();
        m_ptrLockedImage = scrollitem.transform.FindChild("UIdisable").GetComponent<UISprite>();

        m_ptrImage = scrollitem.transform.FindChild("UIenable").GetComponent<UISprite>();		
        m_ptrCode = scrollitem.transform.FindChild("code").GetComponent<UILabel>();		

        m_ptrGameObjdisable = scrollitem.transform.FindChild("UIdisable").gameObject;		
        m_ptrGameObjenable = scrollitem.transform.FindChild("UIenable").gameObject;		

        m_ptrUIlabelResearchNo = m_ptrGameObjenable.transform.FindChild("lbl_bdata").GetComponent<UILabel>();		
        m_ptrUIlabelPowerNo = m_ptrGameObjenable.transform.FindChild("lbl_pdata").GetComponent<UILabel>();
        m_ptrUIlabelCommandNo = m_ptrGameObjenable.transform.FindChild("lbl_ydata").GetComponent<UILabel>();

        m_ptrCommandSprite = scrollitem.transform.FindChild("produceSprite/produceCommand").gameObject;
        m_ptrPowerSprite = scrollitem.transform.FindChild("produceSprite/producePower").gameObject;
        m_ptrResearchSprite = scrollitem.transform.FindChild("produceSprite/produceResearch").gameObject;
        m_ptrFleetBadgeSprite = scrollitem.transform.FindChild("produceSprite/produceFleetBadge").gameObject;

        m_ptrdilithiumCost = m_ptrGameObjenable.transform.FindChild("lbl_dilithiumcost").gameObject;
        m_ptrDilithiumLabel = m_ptrdilithiumCost.GetComponent<UILabel>();

        m_ptrMaxLimitReached = scrollitem.transform.FindChild("UIMaxLimit").gameObject;
        m_ptrRequiresRooms = scrollitem.transform.FindChild("UIRequires").gameObject;

        m_ptrlblRequireRooms = m_ptrRequiresRooms.transform.FindChild("lbl_RoomsRequired").GetComponent<UILabel>();

        m_ptrDetectionLine = scrollitem.transform.FindChild("UILine").GetComponent<UISprite>();

        // If the scroll view's name matches none of the four, the line keeps the prefab's colour.
        if (objparent.transform.parent.name == "ScrollViewForOperations")
        {
            m_ptrDetectionLine.color = new Color32(252, 238, 0, 255);
        }
        else if (objparent.transform.parent.name == "ScrollViewForPersonnel")
        {
            m_ptrDetectionLine.color = new Color32(253, 135, 0, 255);
        }
        else if (objparent.transform.parent.name == "ScrollViewForScience")
        {
            m_ptrDetectionLine.color = new Color32(0, 153, 243, 255);
        }
        else if (objparent.transform.parent.name == "ScrollViewForSecurity")
        {
            m_ptrDetectionLine.color = new Color32(242, 0, 5, 255);
        }

        m_ptrUIlabeldesc.text = m_baseRoomData.roomLabel.ToUpper();
        m_ptrUIlabelPowerdesc.text = m_baseRoomData.description.ToUpper();
        m_ptrDisable.text = m_baseRoomData.roominfodetails;
        m_ptrCode.text = m_baseRoomData.roomCode;

        // Must run before the type check below, because non-resource rooms then get every producer
        // icon hidden, whatever the description said.
        enableResourcesSprite(m_ptrUIlabelPowerdesc.text);

        // Exact type comparison, so a subclass of ResourceRoomInfo also has its icons hidden.
        if (m_baseRoomData.GetType() != typeof(ResourceRoomInfo))
        {
            disableResources();
        }

        // Cost is fetched by player level, not by map expansion level.
        m_roomCost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(m_baseRoomData.roomCode, HUDdisplay.g_icurrentLevel);
    }

    private void disableResources()
    {
        m_ptrCommandSprite.gameObject.SetActive(false);
        m_ptrPowerSprite.gameObject.SetActive(false);
        m_ptrResearchSprite.gameObject.SetActive(false);
        m_ptrFleetBadgeSprite.gameObject.SetActive(false);
    }

    // show or hide the required rooms notice
    public void enableRequiresRooms(bool enable)
    {
        // Reads requiredRoomcode and requiredRoomsCnt left by checkRequiresRoomsExist, so that
        // method must be called first. For example, a shortfall of 2 for a room labelled Lab gives
        // "+ 2 more lab room(s)!!!".
        if (enable)
        {
            m_ptrRequiresRooms.gameObject.SetActive(true);
            string tempLabel = UIController.GetSharedInstance().GetBaseRoom(
                requiredRoomcode).roomLabel.ToUpper();
            m_ptrlblRequireRooms.text = "+ " + requiredRoomsCnt + " more " +
                tempLabel.ToLower() + " room(s)!!!";
        }
        else
        {
            m_ptrRequiresRooms.gameObject.SetActive(false);
        }
    }

    // check the condition whether the room can be built
    public bool checkForEntityLockStatus(string code, int type)
    {
        // Returns true while another copy can still be placed, despite the variable's name.
        bool chklocked = false;
        if ((Map.m_pszRoomcount).ContainsKey(code))
        {
            cnt = (int)Map.m_pszRoomcount[code];
        }
        else
        {
            cnt = 0;
        }
        RoomExpansion rm = null;
        // type 1 looks the limit up by map expansion level; any other value uses the player's
        // current level.
        if (type == 1)
        {
            rm = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(code, MapExpansions.GetSharedInstance().Expansionlevel);
        }
        else
        {
            rm = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(code, HUDdisplay.g_icurrentLevel);
        }

        // A maxObjectsCount of -1 means no cap. With a max of 3, two built gives true and three
        // built gives false.
        if (cnt < rm.maxObjectsCount || rm.maxObjectsCount == -1)
        {
            chklocked = true;
        }
        else
        {
            chklocked = false;
        }
        return chklocked;
    }
    
    public bool checkForLimitCompletion(string code, int type)
    {
        // Acts only when the current expansion is the last one for this room; otherwise nothing on
        // the row changes and false is returned.
        bool chklocked = false;
        RoomExpansion rm = null;
        if (type == 1)
        {
            rm = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(code, MapExpansions.GetSharedInstance().Expansionlevel);
        }
        else
        {
            rm = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(code, HUDdisplay.g_icurrentLevel);
        }

        if (RoomCostHelper.GetSharedInstance().CheckWhetherLastExpansion(code, rm))
        {
            if ((Map.m_pszRoomcount).ContainsKey(code))
            {
                cnt = (int)Map.m_pszRoomcount[code];
            }
            else
            {
                cnt = 0;
            }

            if (cnt >= 0)
            {
            	// At or over the limit, the row gets the red tint and max-limit notice, the
            	// requires notice is hidden, and true is returned. Below the limit, both notices
            	// are hidden and the tint is reset.
            	if(cnt >= rm.maxObjectsCount)
            	{
					alphaChanged(true);
					enableRequiresRooms(false);
					chklocked = true;            		
            	}
				else
				{
					m_ptrRequiresRooms.gameObject.SetActive(false);
					alphaChanged(false);
				}
            }    
            else
            {
                m_ptrRequiresRooms.gameObject.SetActive(false);
                alphaChanged(false);
            }
        }
        return chklocked;
    }

    //enable the due to new expansion the locked buildings
	public void enableUnlocksinNextexpansion(bool enable, string code, int type, bool isExpansionBased = true)
	{
		// Passing false hides the requires notice and restores the normal tint. Passing true shows
		// the notice and then picks its text from the expansion state.
		if(enable)
		{
            m_ptrRequiresRooms.gameObject.SetActive(true);
            RoomExpansion rm = null;
            
            if (type == 1)
            {
           		rm = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(code, MapExpansions.GetSharedInstance().Expansionlevel);
            }
            else
            {
                rm = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(code, HUDdisplay.g_icurrentLevel);
            }
            
            if ((Map.m_pszRoomcount).ContainsKey(code))
            {
                cnt = (int)Map.m_pszRoomcount[code];
            }
            else
            {
                cnt = 0;
            }

            // check last expansion
            if (RoomCostHelper.GetSharedInstance().CheckWhetherLastExpansion(code, rm))
            {
                // On the last expansion, a full room switches to the max-limit look and hides the
                // requires notice. A room below its limit keeps the notice visible with whatever
                // text it already had.
                if (cnt >= 0)
                {
                	if(cnt >= rm.maxObjectsCount)
                	{    
						alphaChanged(true);
						enableRequiresRooms(false);
					}
                }
                else
                {
                    m_ptrRequiresRooms.gameObject.SetActive(false);
                    alphaChanged(false);
                }
            }// check not the last expansion     
            else if (isExpansionBased)
            {
                // The text shows the gap between the unlock level and the current expansion level.
                // For example, nextUnlockLevel 5 at expansion 3 reads "Unlocks after 2 more
                // expansion(s)."
                if (cnt >= 0)
                {
                    int remainingExpansions = rm.nextUnlockLevel - MapExpansions.GetSharedInstance().Expansionlevel;
                    m_ptrlblRequireRooms.text = "Unlocks after " + remainingExpansions + " more expansion(s).";
                    alphaChanged(false);
                }
                else
                {
                    m_ptrRequiresRooms.gameObject.SetActive(false);
                    alphaChanged(false);
                }
            }
            else
            {
                // This level-based path refetches the expansion by player level whatever type was.
                // With nextUnlockLevel 12 at level 9 it shows "Requires level 12!"; once the
                // player reaches that level, the notice is hidden.
                rm = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(code, HUDdisplay.g_icurrentLevel);
                int remainingLevels = rm.nextUnlockLevel;
                if (remainingLevels > HUDdisplay.g_icurrentLevel)
                {
                    m_ptrlblRequireRooms.text = "Requires level " + remainingLevels + "!";
                    alphaChanged(false);
                }
                else
                {
                    m_ptrRequiresRooms.gameObject.SetActive(false);
                    alphaChanged(false);
                }
            }
        }
        else
        {
			m_ptrRequiresRooms.gameObject.SetActive(false);
			alphaChanged(false);
		}
	}
	
	/// <summary>
	/// Gives the total number of prerequisite rooms needed for i copies when each copy needs j.
	/// </summary>
	private int CountforPlacing(int i, int j)
	{
		return i * j;
	}

    /// <summary>
    /// Returns true when the prerequisite is unmet and the requires notice should show. Only the
    /// first list entry's room code is used, and the list size is how many prerequisite rooms each
    /// copy of roomCode needs. Prerequisite rooms still under construction do not count.
    /// </summary>
    public bool checkRequiresRoomsExist(string roomCode)
    {
        List<string> reqCodesList = RoomCostHelper.GetSharedInstance().GetRequiredRoomsList(roomCode);

        if (reqCodesList == null || reqCodesList.Count == 0)
        {
            m_bchkRequireRooms = false;
        }
        else
        {
            // Every entry must contain a '-', otherwise splitArray[1] throws.
            string[] splitArray = reqCodesList[0].Split(new char[] { '-' });
            this.requiredRoomcode = splitArray[1];
            this.requiredRoomsCnt = reqCodesList.Count;

            // Both rooms already exist, so the (n+1)th copy needs (n+1) times the per-copy count.
            // For example, with 2 required per copy, 1 built and 3 finished prerequisites, 4 are
            // needed, so the result is true with a shortfall of 1.
            if (Map.m_pszRoomcount.ContainsKey(requiredRoomcode) && Map.m_pszRoomcount.ContainsKey(roomCode))
            {
                List<Tile> requiredTiledRooms = QuickTask.GetRoomsofRespectiveCode(requiredRoomcode);

                int countOfExistingRoom = 0;
                for (int k = 0; k < requiredTiledRooms.Count; k++)
                {
                    if (requiredTiledRooms[k].getTileState() != Tile.ETileState.Constructing)
                    {
                        countOfExistingRoom++;
                    }
                }

                int requestedRoomCount = (int)Map.m_pszRoomcount[roomCode];

                if (countOfExistingRoom >= CountforPlacing(requestedRoomCount + 1, requiredRoomsCnt))
                {
                    m_bchkRequireRooms = false;
                }
                else
                {
                    m_bchkRequireRooms = true;
                    this.requiredRoomsCnt = ((requestedRoomCount + 1) * requiredRoomsCnt - countOfExistingRoom);
                }
            }
            else if (Map.m_pszRoomcount.ContainsKey(requiredRoomcode))
            {
                // No copy of roomCode is built yet, so the first copy needs just the per-copy
                // count. With 2 needed and 1 finished, the shortfall is 1.
                List<Tile> requiredTiledRooms = QuickTask.GetRoomsofRespectiveCode(requiredRoomcode);
                int countOfExistingRoom = 0;
                for (int k = 0; k < requiredTiledRooms.Count; k++)
                {
                    if (requiredTiledRooms[k].getTileState() != Tile.ETileState.Constructing)
                    {
                        countOfExistingRoom++;
                    }
                }

                if (countOfExistingRoom < requiredRoomsCnt)
                {
                    m_bchkRequireRooms = true;
                    this.requiredRoomsCnt = requiredRoomsCnt - countOfExistingRoom;
                }
                else if (countOfExistingRoom >= requiredRoomsCnt)
                {
                    m_bchkRequireRooms = false;
                }

                // When no prerequisite room is finished, for instance when all are still
                // constructing, the result is always unmet.
                if (countOfExistingRoom <= 0)
                {
                    m_bchkRequireRooms = true;
                }
            }
            else
            {
                // No prerequisite room is built at all, so the result is unmet and
                // requiredRoomsCnt stays at the full per-copy count.
                m_bchkRequireRooms = true;
            }
        }
        return m_bchkRequireRooms;
    }

    // when max limit reached change color and show the max limit notice
    public void alphaChanged(bool enable)
    {
        // Passing true tints the enabled sprite red and shows the max-limit notice; passing false
        // restores white and hides it. The other checks call this to keep the tint and the notice
        // in step.
        if (enable)
        {
            m_ptrGameObjenable.GetComponent<UISprite>().color = new Color32(255, 0, 0, 255);
            m_ptrMaxLimitReached.gameObject.SetActive(true);
        }
        else
        {
            m_ptrGameObjenable.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
            m_ptrMaxLimitReached.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true while one more can be built. A limit of -1 means unlimited, 0 means none are
    /// allowed, and otherwise the built count must be below the limit; for example, a limit of 4
    /// with 4 built gives false.
    /// </summary>
    public bool checkMaxLimitReached(string roomCode, int type)
    {
        RoomExpansion rm = null;
        if (type == 1)
        {
            rm = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(roomCode, MapExpansions.GetSharedInstance().Expansionlevel);
        }
        else
        {
            rm = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(roomCode, HUDdisplay.g_icurrentLevel);
        }
               
        int currentBuiltCount = 0;
        if (Map.m_pszRoomcount.Contains(roomCode))
        {
            currentBuiltCount = (int)Map.m_pszRoomcount[roomCode];
        }

        if (rm.maxObjectsCount != -1)
        {
            if (rm.maxObjectsCount != 0)
            {
                if (currentBuiltCount < rm.maxObjectsCount)
                {
                    this.m_bchkMaxlimit = true;
                }
                else
                {
                    this.m_bchkMaxlimit = false;
                }
            }
            else
            {
                this.m_bchkMaxlimit = false;
            }
        }
        else if (rm.maxObjectsCount == -1)
        {
            this.m_bchkMaxlimit = true;
        }
        return m_bchkMaxlimit;
    }

    /// <summary>
    /// Shows the three cost labels when passed true and hides them when passed false.
    /// </summary>
    public void disableResourceText(bool enable)
    {
        m_ptrUIlabelResearchNo.gameObject.SetActive(enable);
        m_ptrUIlabelCommandNo.gameObject.SetActive(enable);
        m_ptrUIlabelPowerNo.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Writes the research, command and power costs; the fleet badge cost has no label on this row.
    /// </summary>
    public void ParseResourceText(RoomCost cost)
    {
        m_ptrUIlabelResearchNo.text = cost.cost.research.ToString();
        m_ptrUIlabelCommandNo.text = cost.cost.command.ToString();
        m_ptrUIlabelPowerNo.text = cost.cost.power.ToString();
    }

    /// <summary>
    /// Compares against the upper-cased description set in the constructor, using exact matches for
    /// the three producers and a substring match for badges. If nothing matches, the icons keep
    /// their prefab state.
    /// </summary>
    private void enableResourcesSprite(string text)
    {
        if (text.Equals("PRODUCES COMMAND"))
        {
            m_ptrCommandSprite.gameObject.SetActive(true);
            m_ptrPowerSprite.gameObject.SetActive(false);
            m_ptrResearchSprite.gameObject.SetActive(false);
            m_ptrFleetBadgeSprite.gameObject.SetActive(false);
        }
        else if (text.Equals("PRODUCES RESEARCH"))
        {
            m_ptrCommandSprite.gameObject.SetActive(false);
            m_ptrPowerSprite.gameObject.SetActive(false);
            m_ptrResearchSprite.gameObject.SetActive(true);
            m_ptrFleetBadgeSprite.gameObject.SetActive(false);
        }
        else if (text.Equals("PRODUCES POWER"))
        {
            m_ptrCommandSprite.gameObject.SetActive(false);
            m_ptrPowerSprite.gameObject.SetActive(true);
            m_ptrResearchSprite.gameObject.SetActive(false);
            m_ptrFleetBadgeSprite.gameObject.SetActive(false);
        }
        else if (text.Contains("BADGES"))
        {
            m_ptrCommandSprite.gameObject.SetActive(false);
            m_ptrPowerSprite.gameObject.SetActive(false);
            m_ptrResearchSprite.gameObject.SetActive(false);
            m_ptrFleetBadgeSprite.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// True only when the command, power, research and fleet badge costs are all zero.
	/// </summary>
	private bool CheckResourcesZero(RoomCost roomcost)
	{
		if(roomcost.cost.command == 0 && roomcost.cost.power == 0 && roomcost.cost.research == 0 && roomcost.cost.fleetBadges == 0)
		{
			return true;
		}
		
		return false;
	}
}

/// <summary>
/// The icon row is created only in the constructor, and the event interface members do nothing.
/// </summary>
public class SickOfficerItem : IEventListener
{
    List<Avatar> lst_SickOfficers;

    UILabel m_timerHeal;
    UILabel m_AvatarName;

    public SickOfficerItem(Transform avatrPanel)

    {
        // Snapshot of the sick officers when the row is built; one icon is made per entry.
        lst_SickOfficers = Avatar.GetAllSickOfficers();

        // The prefab is loaded once and cloned for each officer.
        var newAvatar = Resources.Load("UI/Prefabs/SickAvatar");

        for (int i = 0; i < lst_SickOfficers.Count; i++)
        {
            GameObject m_ptrsickAvatar = GameObject.Instantiate(newAvatar) as GameObject;
            m_ptrsickAvatar.transform.parent = avatrPanel;
            m_ptrsickAvatar.transform.localScale = new Vector3(1f, 1f, 1f);

            // The field ends up pointing at the label of the last icon created.
            m_AvatarName = m_ptrsickAvatar.transform.FindChild("Text_Captain").GetComponent<UILabel>();
            // Uses the first four characters of the avatar GameObject's name; a name shorter than
            // four characters makes Substring throw.
            m_AvatarName.text = (lst_SickOfficers[i].GetAvatarGameObject().name).Substring(0, 4);

            // Icons step 140 units right from SICKOFFICER_OFFSET, so the third icon (i = 2) sits
            // 280 to the right. i = 0 gives the same position as the formula would.
            if (i == 0)
            {
                m_ptrsickAvatar.transform.localPosition = Const.SICKOFFICER_OFFSET;
            }
            else
            {
                int temp = i * (int)140;
                m_ptrsickAvatar.transform.localPosition = (Const.SICKOFFICER_OFFSET + new Vector3((int)temp, 0, 0)); 

            }

        }

    }

    #region implemented abstract members of IEventListener

    public void RegisterEvents()
    {

    }

    public void UnRegisterEvents()
    {

    }

    public void Event_Handler_Callback(EventId type, object data)
    {
		// No event type is handled; every callback is ignored.
		switch(type)
		{
			
		}
    }

    #endregion

    /// <summary>
    /// Only calls the empty UnRegisterEvents; the icon objects are not removed here.
    /// </summary>
    public void Destroy()
    {
        UnRegisterEvents();
    }

}
