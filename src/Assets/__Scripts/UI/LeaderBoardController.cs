/*
 * Runs a leaderboard screen with three tabs: players ranked near the current user, top players,
 * and tournament challenges. Start requests the trophy leaderboard, and the parsed rows go into
 * topUsersList and topUsersNearBy. LoadLeaderBoardCellDetails then turns the list chosen by
 * panelType into prefab cells in gridPtr, one per frame, once the guild bundle has loaded. The
 * challenge tab builds tournament items from the shared tournament hashtable; picking one fetches
 * that tournament's leaderboard into challengeUsersList, drawn in a second grid. While
 * loadingMessage exists, the tab and item handlers return early, so it works as a busy flag
 * between requests.
 */
using UnityEngine;
using System.Collections;
using System;
using SimpleJSON;
using System.Collections.Generic;



/// <summary>
/// Selects which list the cell loader reads and which header button refreshButtonColors highlights.
/// </summary>
public enum PANEL_TYPE { TOPUSERSLIST, MYRANKDETAILS, CHALLENGELIST, CHALLENGERESULT};


public class LeaderBoardController : MonoBehaviour {

	int currentPageNumber;

    /// <summary>
    /// Rows from the response's "leaderBoard" array, drawn on the TOPUSERSLIST tab. Each Hashtable
    /// holds string values under name, shipname, rank, username, level, guild, guildrankpoints and
    /// imageindex.
    /// </summary>
    List < System.Collections.Hashtable > topUsersList;
    /// <summary>
    /// Rows from the response's "nearBy" array, with the same keys, drawn on the MYRANKDETAILS tab
    /// that Start selects first.
    /// </summary>
    List<System.Collections.Hashtable> topUsersNearBy;
    /// <summary>
    /// Rows of the selected tournament's leaderboard, with keys score, credits, rewards,
    /// imageindex, tid, shipname, username, rank and level. The list is cleared at the start of
    /// each parse.
    /// </summary>
    List<System.Collections.Hashtable> challengeUsersList;

	/// <summary>
	/// Label shown while a request is pending. The parse methods destroy it, and after Unity
	/// destroys it the reference compares equal to null, which lets the guarded button handlers
	/// proceed again.
	/// </summary>
	GameObject loadingMessage;
    /// <summary>
    /// At most one status label at a time, because CreateNoUsersAvailableText destroys the previous
    /// one before making another.
    /// </summary>
    GameObject noUsersAvailable;
    
    /// <summary>
    /// Grid for the top and nearby player cells. OnChallengeButtonAction also requires it to have
    /// children before opening the challenge tab.
    /// </summary>
    GameObject gridPtr;
    GameObject dragablePanel;
    /// <summary>
    /// Holds the tournament items. LoadChallengeLeaderBoardCellDetails stops adding once it has
    /// more than three children, so it holds at most four.
    /// </summary>
    GameObject challengeGrid;
    /// <summary>
    /// Holds the player rows of the tournament currently selected in challengeGrid.
    /// </summary>
    GameObject challengeUsersGrid;
    GameObject leaderBoardObject;

    /// <summary>
    /// Default tint of the highlighted header button; disabledColor is used for the other two.
    /// </summary>
    Color32 selectedColor = new Color32(205, 52, 30, 255);
    Color32 disabledColor = new Color32(166, 166, 166, 255);
    PANEL_TYPE panelType;

    /// <summary>
    /// Shared tournament data from SocialConnect, read as "list" -&gt; Hashtable -&gt; "single"
    /// -&gt; ArrayList of per-tournament Hashtables.
    /// </summary>
    System.Collections.Hashtable tournamentsHash;

	// Use this for initialization
	void Start () {
        // Set before refreshButtonColors and before the first cell load, so the my-rank button
        // starts highlighted and the nearby list is the one drawn.
        panelType = PANEL_TYPE.MYRANKDETAILS;
        // Fixed child paths inside the screen prefab; renaming a child in the prefab breaks these
        // lookups.
        dragablePanel = transform.FindChild("Menu_Center/DraggablePanel").gameObject;
        gridPtr = dragablePanel.transform.FindChild("Grid").gameObject;
        challengeGrid = transform.FindChild("Menu_Center/ChallengePanel/ChallengeItemsPanel/Grid").gameObject;
        challengeUsersGrid = transform.FindChild("Menu_Center/ChallengePanel/UsersPanel/Grid").gameObject;

        // Root of this screen, which refreshButtonColors searches for the header buttons.
        leaderBoardObject = transform.gameObject;

        // The lists must exist before the request starts, because the parser appends to them.
        topUsersList = new List<System.Collections.Hashtable>();
        topUsersNearBy = new List<System.Collections.Hashtable>();
        challengeUsersList = new List<System.Collections.Hashtable>();
        Transform _trans = transform.FindChild("Menu_Center");

        
        
        // Created before the request, so the tab buttons stay inert until
        // ParseLeaderBoardUsersList destroys it.
        CreateLoadingMessage(transform, new Vector3(60, 0f, 0f));

        refreshButtonColors();

		GetLeaderBoardDetailsFromSK(1);

        // If no tournaments are cached yet, SocialConnect is asked to load them.
        // OnChallengeButtonAction reads tournamentHash again if this field is still null.
        tournamentsHash = SocialConnect.SharedInstance().tournamentHash;

        if (tournamentsHash == null || (tournamentsHash != null && tournamentsHash.Count < 0)) {
            SocialConnect.SharedInstance().initTournaments();
        }

        
    }

    /// <summary>
    /// Builds the label at runtime rather than from a prefab. The font comes from Resources, and
    /// ResizeFreely lets the label widen to fit its text at size 90.
    /// </summary>
    void CreateLoadingMessage(Transform _parent, Vector3 _position)
    {
        loadingMessage = new GameObject();
        loadingMessage.name = "Loading... Please Wait...";
        loadingMessage.transform.parent = _parent;
        loadingMessage.AddComponent<UILabel>();
        UILabel _ptrLabel = loadingMessage.GetComponent<UILabel>();
        _ptrLabel.text = "Loading... Please Wait...";
        _ptrLabel.transform.localPosition = _position;
        _ptrLabel.trueTypeFont = (Font)Resources.Load("Common/Fonts/HelveticaUltra_Comp");
        _ptrLabel.fontSize = 90;
        _ptrLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
    }

    /// <summary>
    /// Same construction as the loading label. The previous status label is destroyed first, and
    /// the GameObject is named after its text.
    /// </summary>
    void CreateNoUsersAvailableText(Transform _parent, string _text ,Vector3 _position)
    {
        if (noUsersAvailable != null)
        {
            Destroy(noUsersAvailable);
        }

        noUsersAvailable = new GameObject();
        noUsersAvailable.name = _text;
        noUsersAvailable.transform.parent = _parent;
        noUsersAvailable.AddComponent<UILabel>();
        UILabel _ptrLabel = noUsersAvailable.GetComponent<UILabel>();
        _ptrLabel.text = _text;
        _ptrLabel.transform.localPosition = _position;
        _ptrLabel.trueTypeFont = (Font)Resources.Load("Common/Fonts/HelveticaUltra_Comp");
        _ptrLabel.fontSize = 90;
        _ptrLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
    }

	// Update is called once per frame
	void Update () {
        
	}

    

    /// <summary>
    /// Starts the trophy leaderboard request; everything after it (parse, cell building) chains
    /// from that coroutine.
    /// </summary>
    void GetLeaderBoardDetailsFromSK(int tournamentID = -1)
    {        
        StartCoroutine(processServerRequestForUsersList());
    }

    
    /// <summary>
    /// Picks the row list by panelType, sorts it by rank, and waits for the guild bundle. It then
    /// instantiates one LeaderBoardItem cell per row, yielding a frame after each so the work is
    /// spread out. The tab handlers start it by name so removeLeaderBoardContent can stop it.
    /// </summary>
    IEnumerator LoadLeaderBoardCellDetails()
    {

        UnityEngine.Object leaderBoardItem = Resources.Load("PVP/Prefabs/LeaderBoardItem");
        List<System.Collections.Hashtable> usersList = topUsersList;
        if (panelType == PANEL_TYPE.MYRANKDETAILS)
        {
            usersList = topUsersNearBy;
        }
        // Sorts in place by numeric rank, so "10","2","1" becomes 1, 2, 10 instead of the string
        // order 1, 10, 2. int.Parse throws if a rank is empty or non-numeric.
        usersList.Sort((x, y) => int.Parse(x["rank"].ToString()).CompareTo(int.Parse(y["rank"].ToString())));
        // Container of profile head frames; each row's imageindex selects a frame from it.
        OTSpriteAtlasCocos2D m_pOTContainer = GameObject.Find("OT/Containers/heads").GetComponent<OTSpriteAtlasCocos2D>();

        // Polls once per frame until the guild bundle is available. The isBundleLoading check
        // keeps a load from being restarted on every frame while one is already running.
        while (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_GUILDS) == null)
        {
            if (!BundleDownloader.isBundleLoading)
            {
                BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_GUILDS, null);
            }
            yield return null;
        }
        // Guild emblem atlas assigned to every cell's GuildImg sprite below.
        UIAtlas guildAtlas = Utility.instantiateAtlasFromBundle(BundleDownloader.BUNDLEID.PVP_GUILDS, "Guilds_prefab");
        for (int i = 0; i < usersList.Count; i++)
        {

            GameObject cell = Instantiate(leaderBoardItem) as GameObject;
            if (gridPtr != null)
            {
                cell.transform.parent = gridPtr.transform;
            }

            // Shows the row's rank, ship name and guild rank points; the guild sprite is reset to
            // white in case the prefab tints it.
            cell.transform.FindChild("Id/IdText").GetComponent<UILabel>().text = usersList[i]["rank"].ToString();
            cell.transform.FindChild("Name/NameText").GetComponent<UILabel>().text = usersList[i]["shipname"].ToString();
            cell.transform.FindChild("Rank/GuildImg").GetComponent<UISprite>().color = Color.white;
            cell.transform.FindChild("Rank/RankPoints").GetComponent<UILabel>().text = usersList[i]["guildrankpoints"].ToString();
            cell.transform.localScale = Vector3.one;
            cell.transform.FindChild("Rank/GuildImg").GetComponent<UISprite>().atlas = guildAtlas;
            // The emblem sprite name is the guild value plus "_1"; for example, guild "g2" gives
            // "g2_1".
            cell.transform.FindChild("Rank/GuildImg").GetComponent<UISprite>().spriteName = usersList[i]["guild"].ToString() + "_1";
            // The exact string "0" swaps in a fixed fallback sprite name. A value such as "00"
            // would not match this comparison.
            if (usersList[i]["guildrankpoints"].ToString() == "0")
            {
                cell.transform.FindChild("Rank/GuildImg").GetComponent<UISprite>().spriteName = "o3681_1";
            }
            // Marks the current user's own row by tinting its three background sprites, comparing
            // the row's username with the SK user id.
            if (usersList[i]["username"].ToString() == DownloadContentManager.getInstance().getSKUserID())
            {
                cell.transform.FindChild("Id").GetComponent<UISprite>().color = new Color32(249, 176, 46, 255);
                cell.transform.FindChild("Name").GetComponent<UISprite>().color = new Color32(41, 186, 255, 255);
                cell.transform.FindChild("Rank").GetComponent<UISprite>().color = new Color32(154, 154, 154, 255);
            }
          
            // On iPad resolution, the grid rows are 80 units high and each cell is squashed to 0.8
            // of its height.
            if (ScreenResolution.g_bIsiPadResolution == true) {
                if (gridPtr != null)
                {
                    gridPtr.GetComponent<UIGrid>().cellHeight = 80.0f;    
                }
                cell.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
            }
            
            // Falls back to the session player's own picture index when the row has no imageindex
            // or an empty one. Either value must parse as an int, or int.Parse throws.
            int dpIndex = int.Parse(SessionManager.SharedInstance().GetPlayerDpName());
            if (usersList[i].Contains("imageindex") && usersList[i]["imageindex"].ToString() != string.Empty)
            {
                dpIndex = int.Parse(usersList[i]["imageindex"].ToString());
            }
            else
            {
                dpIndex = int.Parse(SessionManager.SharedInstance().GetPlayerDpName());
            }

            GameObject profilepic = cell.transform.FindChild("Name/ProfilePicture").gameObject;
            OTSprite image = profilepic.transform.FindChild("dp").GetComponent<OTSprite>();
            image.spriteContainer = m_pOTContainer;            
            // ForceUpdate applies the new frame at once, so setDPScale reads the new frame's size.
            image.frameIndex = dpIndex;
            image.ForceUpdate();
            setDPScale(image, 1.0f, 1.04f, false);

            image.gameObject.layer = LayerMask.NameToLayer("OTClip");

            // With a grid present, the layout is redone after each cell so the list fills in
            // visibly frame by frame. Without a grid, the unparented cell is destroyed.
            if (gridPtr != null)
            {
                gridPtr.GetComponent<UIGrid>().Reposition();        
            }
            else
            {
                Destroy(cell);
            }
            yield return null;
        }
        if (gridPtr != null)
        {
            // Asks the grid for one more layout pass on its next update, after all cells exist.
            gridPtr.GetComponent<UIGrid>().repositionNow = true;
        }

    }


     
    /// <summary>
    /// Fits the picture into a 40 x 65 box. Height gets 10 extra units; if either side is over the
    /// limit, both are divided by _divideFactor; then each side is clamped. Example: size (50,60)
    /// with factors 1 and 1.04 gives (50,70), then about (48.1,67.3), then (40,65). Size (30,40)
    /// gives (30,50) unchanged.
    /// </summary>
    void setDPScale(OTSprite _dp, float _multiplyFactor, float _divideFactor, bool _flip = false)
    {
        _dp.transform.localScale = _dp.size;
        float _width = _dp.size.x * _multiplyFactor;
        float _height = _dp.size.y * _multiplyFactor + 10;

        if (_width > 40.0f || _height > 65.0f)
        {
            _width /= _divideFactor;
            _height /= _divideFactor;
        }
        if (_width > 40.0f)
        {
            _width = 40.0f;
        }
        if (_height > 65.0f)
        {
            _height = 65.0f;
        }
        // Size and transform scale are both set to the fitted dimensions.
        _dp.size = new Vector2(_width, _height);
        _dp.transform.localScale = new Vector3(_width, _height, 0.0f);
    }
    
    /// <summary>
    /// Stops the cell loader, then empties gridPtr. Each child is unparented before Destroy because
    /// Unity destroys objects only at the end of the frame; without unparenting, childCount would
    /// never fall and the loop would not end.
    /// </summary>
    void removeLeaderBoardContent()
    {      
        // Stopping by name affects runs this component started with the same string, as the tab
        // handlers do.
        StopCoroutine("LoadLeaderBoardCellDetails");

        int _cellCount = gridPtr.transform.childCount;

        if (_cellCount <= 0)
        {
            return;
        }

        while (gridPtr.transform.childCount > 0)
        {
            Transform _child = gridPtr.transform.GetChild(0);
            _child.parent = null;
            Destroy(_child.gameObject);
        }
        
    }

    /// <summary>
    /// Button 12 maps to top players, 13 to my rank, and 15 to the challenge tab; any panelType
    /// other than the first two highlights 15.
    /// </summary>
    void refreshButtonColors()
    {
        if (panelType == PANEL_TYPE.TOPUSERSLIST)
        {
            leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_12").GetComponent<UIButton>().defaultColor = selectedColor;
            leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_13").GetComponent<UIButton>().defaultColor = disabledColor;
            
            leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_15").GetComponent<UIButton>().defaultColor = disabledColor;
            

        }
        else if (panelType == PANEL_TYPE.MYRANKDETAILS)
        {
            leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_13").GetComponent<UIButton>().defaultColor = selectedColor;
            leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_12").GetComponent<UIButton>().defaultColor = disabledColor;
            
            leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_15").GetComponent<UIButton>().defaultColor = disabledColor;
            
        }
        else
        {
            leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_15").GetComponent<UIButton>().defaultColor = selectedColor;
            leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_12").GetComponent<UIButton>().defaultColor = disabledColor;
            leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_13").GetComponent<UIButton>().defaultColor = disabledColor;
            
        }

        
        // Changing defaultColor alone does not repaint a button, so all three apply their new
        // color immediately.
        leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_12").GetComponent<UIButton>().UpdateColor(true);
        leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_13").GetComponent<UIButton>().UpdateColor(true);
        leaderBoardObject.transform.FindChild("Menu_Top/MenuTopPannel_15").GetComponent<UIButton>().UpdateColor(true);
        
    }

    /// <summary>
    /// Cancels a running SpringPanel so its motion does not work against the scroll reset, then
    /// resets the scroll view over 0.05.
    /// </summary>
    void resetDragablePanelPosition()
    {
        if (dragablePanel.GetComponent<SpringPanel>() != null)
        {
            dragablePanel.GetComponent<SpringPanel>().CancelSpring();
        }
        StartCoroutine(PVP_MainDriver.GetSharedInstance().m_cardSelection.ResetScrollview(dragablePanel.GetComponent<UIScrollView>(), null, 0.05f));
    }

    /// <summary>
    /// Appends rows from the "leaderBoard" and "nearBy" arrays without clearing the lists, then
    /// removes the loading label and starts the cell loader. If anything throws, the warning is
    /// logged and the loading label is left in place, so handlers that check loadingMessage keep
    /// returning early.
    /// </summary>
    public IEnumerator ParseLeaderBoardUsersList(string data)
    {
        Debug.Log("ParseLeaderBoardUsersList");
        Debug.Log(data);
        try
        {
            JSONNode node = JSONResult.Parse(data);

            JSONArray _playerInfoList = node["leaderBoard"].AsArray;
            for (int i = 0; i < _playerInfoList.Count; i++)
            {
                JSONNode _ptrJsonNode = _playerInfoList[i];
                // An entry whose "scores" field is not a JSON object yields null here and is
                // skipped entirely.
                JSONNode _node = _ptrJsonNode["scores"].AsObject;
                if (_node == null)
                {
                    continue;
                }
                // All values are stored as strings; readers such as the rank sort parse them back
                // to ints.
                System.Collections.Hashtable _tempDetails = new System.Collections.Hashtable();
                _tempDetails.Add("name", _ptrJsonNode["name"].Value.ToString());
                _tempDetails.Add("shipname", _ptrJsonNode["scores"]["shipname"].Value.ToString());                
                _tempDetails.Add("rank", _ptrJsonNode["rank"].Value.ToString());
                _tempDetails.Add("username", _ptrJsonNode["username"].Value.ToString());
                _tempDetails.Add("level", _ptrJsonNode["scores"]["level"].Value.ToString());
                _tempDetails.Add("guild", _ptrJsonNode["scores"]["guild"].Value.ToString());
                _tempDetails.Add("guildrankpoints", _ptrJsonNode["scores"]["guildrankpoints"].Value.ToString());
                _tempDetails.Add("imageindex", _ptrJsonNode["scores"]["imageindex"].Value.ToString());
                
                
                topUsersList.Add(_tempDetails);
            }

            _playerInfoList = node["nearBy"].AsArray;
            for (int i = 0; i < _playerInfoList.Count; i++)
            {
                JSONNode _ptrJsonNode = _playerInfoList[i];
                JSONNode _node = _ptrJsonNode["scores"].AsObject;
                if (_node == null)
                {
                    continue;
                }
                System.Collections.Hashtable _tempDetails = new System.Collections.Hashtable();
                _tempDetails.Add("name", _ptrJsonNode["name"].Value.ToString());
                _tempDetails.Add("shipname", _ptrJsonNode["scores"]["shipname"].Value.ToString());                
                _tempDetails.Add("rank", _ptrJsonNode["rank"].Value.ToString());
                _tempDetails.Add("username", _ptrJsonNode["username"].Value.ToString());
                _tempDetails.Add("level", _ptrJsonNode["scores"]["level"].Value.ToString());
                _tempDetails.Add("guild", _ptrJsonNode["scores"]["guild"].Value.ToString());
                _tempDetails.Add("guildrankpoints", _ptrJsonNode["scores"]["guildrankpoints"].Value.ToString());
                _tempDetails.Add("imageindex", _ptrJsonNode["scores"]["imageindex"].Value.ToString());
                
                
                topUsersNearBy.Add(_tempDetails);
            }

           
            Debug.Log(">>>>>>>>>>>>>>>" + topUsersList.Count);
            Debug.Log(">>>>>>>>>>>>>>>" + topUsersNearBy.Count);
            Destroy(loadingMessage);
            // The panelType at this moment (MYRANKDETAILS after Start) decides which list the
            // loader draws.
            MainDriver.GetSharedInstance().StartExternalCoroutine(LoadLeaderBoardCellDetails());
            
        }
        catch (Exception e)
        {
            Debug.LogWarning("Parceing LB Friends Data failed");
            Debug.LogWarning(e.Message);
        }

        yield return null;

    }
    
	/// <summary>
	/// Sends a GET for the first page of ten trophy leaderboard rows for the current user. A
	/// transport error is only logged. A reply is parsed only when its JSON "status" equals
	/// "success". The request is disposed on every path.
	/// </summary>
	IEnumerator processServerRequestForUsersList()
	{                
          

        string url = DownloadContentManager.getInstance().getSKServer(false) +  "/users/leader-board-tropies.json?username=" + DownloadContentManager.getInstance().getSKUserID() + "&page=0&limit=10";
		
        WWW leaderBoardUsers = new WWW(url);

		yield return leaderBoardUsers;

		if(leaderBoardUsers.error != null)
		{
			Debug.Log(" There is some problem in uploading data ");
		}
		else 
		{
			if(isSuccess(leaderBoardUsers.text))
			{
				Debug.Log("Leader Board Users List Download Successfull");
				StartCoroutine(ParseLeaderBoardUsersList(leaderBoardUsers.text));
            }
            else {
					Debug.Log("There is some problem in uploading data ");
				}
		}	

		leaderBoardUsers.Dispose();
    }


    /// <summary>
    /// Builds challengeUsersList from a tournament response. Each "playerInfo" entry replaces
    /// myDetails, so only the last one is kept. Rows from "users" are then appended, and myDetails
    /// is added only if its username is not already among them. A non-empty list is drawn; an empty
    /// one shows "Event in Progress...".
    /// </summary>
    public IEnumerator ParseChallengeLeaderBoardUsersList(string data)
    {
        Debug.Log("ParseChallengeLeaderBoardUsersList");
        Debug.Log(data);
        challengeUsersList.Clear();
        try
        {
            JSONNode node = JSONResult.Parse(data);

            System.Collections.Hashtable myDetails = null;
            JSONArray _playerInfoList = node["playerInfo"].AsArray;
            for (int i = 0; i < _playerInfoList.Count; i++)
            {
                JSONNode _ptrJsonNode = _playerInfoList[i];
                myDetails = new System.Collections.Hashtable();
                myDetails.Add("score", _ptrJsonNode["score"].Value.ToString());
                myDetails.Add("credits", _ptrJsonNode["credits"].Value.ToString());
                myDetails.Add("rewards", _ptrJsonNode["rewards"].Value.ToString());
                myDetails.Add("imageindex", _ptrJsonNode["userScores"]["imageindex"].Value.ToString());
                myDetails.Add("tid", _ptrJsonNode["tid"].Value.ToString());
                myDetails.Add("shipname", _ptrJsonNode["userScores"]["shipname"].Value.ToString());
                myDetails.Add("username", _ptrJsonNode["username"].Value.ToString());
                myDetails.Add("rank", _ptrJsonNode["rank"].Value.ToString());
                myDetails.Add("level", _ptrJsonNode["level"].Value.ToString());                
            }

            bool isUserPresentInTopUsers = false;
            JSONArray _usersList = node["users"].AsArray;
            for (int i = 0; i < _usersList.Count; i++)
            {
                JSONNode _ptrJsonNode = _usersList[i];
                System.Collections.Hashtable _tempDetails = new System.Collections.Hashtable();
                _tempDetails.Add("score", _ptrJsonNode["score"].Value.ToString());
                _tempDetails.Add("credits", _ptrJsonNode["credits"].Value.ToString());
                _tempDetails.Add("rewards", _ptrJsonNode["rewards"].Value.ToString());
                _tempDetails.Add("imageindex", _ptrJsonNode["userScores"]["imageindex"].Value.ToString());
                _tempDetails.Add("tid", _ptrJsonNode["tid"].Value.ToString());
                _tempDetails.Add("shipname", _ptrJsonNode["userScores"]["shipname"].Value.ToString());
                _tempDetails.Add("username", _ptrJsonNode["username"].Value.ToString());
                _tempDetails.Add("rank", _ptrJsonNode["rank"].Value.ToString());
                _tempDetails.Add("level", _ptrJsonNode["level"].Value.ToString());
                // Sets the flag when the current player already appears among the returned top
                // users, which prevents adding the player twice.
                if (myDetails != null && myDetails.Contains("username") && myDetails["username"].ToString().Equals(_tempDetails["username"].ToString()))
                {
                    isUserPresentInTopUsers = true;
                }

                challengeUsersList.Add(_tempDetails);
            }

            // Example: users ranked 1 to 10 and the player at rank 37 give eleven rows; the rank
            // sort in the loader puts the player last.
            if (myDetails != null &&  isUserPresentInTopUsers == false)
            {
                challengeUsersList.Add(myDetails);
            }

            
            
            Destroy(loadingMessage);
            // The loading label is destroyed before either branch, which unblocks the item clicks.
            if (challengeUsersList.Count > 0)
            {
                StartCoroutine(LoadChallengeLeaderBoardCellUsersDetails());
            }
            else
            {
                Transform _trans = transform.FindChild("Menu_Center");
                CreateNoUsersAvailableText(_trans, "Event in Progress...", new Vector3(100f, -60f, 0f));
            }
            
        }
        catch (Exception e)
        {
            Debug.LogWarning("Parceing LB Friends Data failed");
            Debug.LogWarning(e.Message);
        }

        yield return null;

    }

    /// <summary>
    /// Requests up to ten rows of one tournament's leaderboard in ASC order. Unlike the trophy
    /// request, any error-free reply is parsed without a status check. On error the message is only
    /// logged and the loading label stays.
    /// </summary>
    IEnumerator processServerRequestForChallengeUsersList(int tournamentID)
    {
        string username = DownloadContentManager.getInstance().getSKUserID();
        string url = DownloadContentManager.getInstance().getSKServer(false) + "/tournaments/tournamentLeaderBoard.json?tournamentId="+tournamentID+"&limit=10&filterby=ASC&username=" + username;
        Debug.Log("URL: " + url);
        WWW tournamentUsers = new WWW(url);

        yield return tournamentUsers;

        if (String.IsNullOrEmpty(tournamentUsers.error))
        {           
            StartCoroutine(ParseChallengeLeaderBoardUsersList(tournamentUsers.text));
            Debug.Log(" <> " + tournamentUsers.text);
        }
        else
        {
            Debug.Log("There was some error in reading data");
        }
        tournamentUsers.Dispose();
    }

    /// <summary>
    /// Returns false when parsing gives null or the reply has no status. Otherwise it compares the
    /// status to "success" exactly, case included.
    /// </summary>
    private bool isSuccess(string status)
    {
        JSONNode node = JSONResult.Parse(status);
        if (node == null || node["status"] == null)
        {
            return false;
        }
        return node["status"].Value.Equals("success");
    }

    /// <summary>
    /// Entry point used both by item clicks and by the first item's automatic selection.
    /// </summary>
    void GetChallengeLeaderBoardData(int challengeId)
    {
        StartCoroutine(processServerRequestForChallengeUsersList(challengeId));
    }



    // Button Actions

    public void OnMyRankButtonAction()
    {
        // Clears the status label before the guards, so it goes away even when the tab does not
        // switch.
        if (noUsersAvailable != null)
        {
            Destroy(noUsersAvailable);
        }
        if (panelType == PANEL_TYPE.MYRANKDETAILS)
        {
            return;
        }
        // The tab opens only after the first response has filled topUsersList; the loading-label
        // check also blocks it while a request is pending.
        if (topUsersList.Count <= 0)
        {
            return;
        }
        if (loadingMessage != null)
        {
            return;
        }
        gridPtr.SetActive(true);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1);
        // panelType must change before the loader starts, because the loader reads it at once to
        // choose topUsersNearBy.
        panelType = PANEL_TYPE.MYRANKDETAILS;
        refreshButtonColors();
        // Both grids are emptied before the new load, so old cells never mix with new ones.
        removeLeaderBoardContent();
        removeChallengeLeaderBoardContent();
        resetDragablePanelPosition();
        challengeGrid.SetActive(false);
        challengeUsersGrid.SetActive(false);
        // Started by name so a later tab switch can stop it through removeLeaderBoardContent.
        StartCoroutine("LoadLeaderBoardCellDetails");

    }

    public void OnTopPlayersButtonAction()
    {
        // Same sequence as the my-rank tab, ending with the loader drawing topUsersList.
        if (noUsersAvailable != null)
        {
            Destroy(noUsersAvailable);
        }
        if (panelType == PANEL_TYPE.TOPUSERSLIST)
        {
            return;
        }
        // Requires the nearby list to have rows before switching.
        if (topUsersNearBy.Count <= 0)
        {
            return;
        }
        if (loadingMessage != null)
        {
            return;
        }
        gridPtr.SetActive(true);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1);
        panelType = PANEL_TYPE.TOPUSERSLIST;
        StartCoroutine(PVP_MainDriver.GetSharedInstance().m_cardSelection.ResetScrollview(dragablePanel.GetComponent<UIScrollView>(), null, 0.05f));
        refreshButtonColors();
        removeLeaderBoardContent();
        removeChallengeLeaderBoardContent();
        resetDragablePanelPosition();
        challengeGrid.SetActive(false);
        challengeUsersGrid.SetActive(false);
        StartCoroutine("LoadLeaderBoardCellDetails");
    }

    /// <summary>
    /// Opens the tournament view: hides the player grid, shows both challenge grids, and either
    /// lists tournaments or shows "Coming Soon..." when none exist.
    /// </summary>
    public void OnChallengeButtonAction()
    {
        if (panelType == PANEL_TYPE.CHALLENGELIST)
        {
            return;
        }

        if (loadingMessage != null)
        {
            return;
        }

        // Requires at least one player cell, so the tab opens only after the first leaderboard
        // load has drawn something.
        if (gridPtr.transform.childCount <= 0)
        {
            return;
        }
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1);

        Transform _trans = transform.FindChild("Menu_Center");
        
        // The new loading label blocks the other tabs and item clicks until a tournament's users
        // are parsed or no events are found.
        CreateLoadingMessage(_trans, new Vector3(100f, -60f, 0f));
        // Picks up tournaments that SocialConnect may have loaded after Start.
        if (tournamentsHash == null)
        {
            tournamentsHash = SocialConnect.SharedInstance().tournamentHash;
        }

        removeLeaderBoardContent();
        gridPtr.SetActive(false);
        
        
        challengeGrid.SetActive(true);
        challengeUsersGrid.SetActive(true);

        panelType = PANEL_TYPE.CHALLENGELIST;
        StartCoroutine(PVP_MainDriver.GetSharedInstance().m_cardSelection.ResetScrollview(dragablePanel.GetComponent<UIScrollView>(), null, 0.05f));
        refreshButtonColors();
        resetDragablePanelPosition();

        ArrayList _tournamentList = null;
        if (tournamentsHash != null)
        {
             _tournamentList = (tournamentsHash["list"] as Hashtable)["single"] as ArrayList;
        }                
        // An absent or empty "single" list means there are no tournaments to show.
        if (_tournamentList == null || _tournamentList.Count <= 0)
        {            
            CreateNoUsersAvailableText(_trans,"Coming Soon...", new Vector3(100f, -60f, 0f));
        }
        else
        {
            StartCoroutine(LoadChallengeLeaderBoardCellDetails());
        }
        
    }

    /// <summary>
    /// Clears both grids, then navigates. Outside challenge mode, the guild bundle is released and
    /// the deck selection screen opens. In challenge mode, returning to the guild screen keeps the
    /// bundle; any other previous state releases it and is restored.
    /// </summary>
    public void OnBackBttonAction()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1);
        removeLeaderBoardContent();
        removeChallengeLeaderBoardContent();

        if (PVP_MainDriver.ChallengeMode == false)
        {
            BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.PVP_GUILDS, false);
            PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.DeckSelectionScreen);
        }
        else
        {
            if (PVP_UIController.GetSharedInstance().PreviousState == PVP_UIController.EUIState.Guild)
            {
                PVP_MainDriver.GetSharedInstance().ShowGuild();
            }
            else
            {
                BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.PVP_GUILDS, false);
                PVP_UIController.GetSharedInstance().SetState(PVP_UIController.GetSharedInstance().PreviousState);
            }
        }
        // Removes a stray LeaderBoardItem clone left under the UIController root before this
        // screen destroys itself.
        if (UIController.GetSharedInstance().m_ptrGameObject.transform.FindChild("LeaderBoardItem(Clone)") != null)
        {
            Destroy(UIController.GetSharedInstance().m_ptrGameObject.transform.FindChild("LeaderBoardItem(Clone)").gameObject);
        }
        Destroy(gameObject);
        // Puts the deck creation background back on layer 0.
        NGUITools.SetLayer(PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("BG").gameObject, 0);

    }

    /// <summary>
    /// Click handler for a tournament item, bound by name with the item's NameBg sprite and its
    /// tournament id. An enabled NameBg marks the item that is already selected, so clicking it
    /// again, or clicking while loading, does nothing.
    /// </summary>
    public void OnClickChallengeItem(UISprite _sprite, int _tournamentId = 1)
    {
        Debug.Log("OnClickChallengeItem...");
        if (_sprite.enabled == true || loadingMessage != null)
        {
            return;
        }
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1, 0);
        Transform _trans = transform.FindChild("Menu_Center");
        CreateLoadingMessage(_trans, new Vector3(100f, -60f, 0f));
        // Removes the highlight from every item before this one is highlighted, so only one item
        // shows as selected.
        RefreshChallengeItemsColor();
        _sprite.enabled = true;
        // Keeps the tournament items but drops the previous tournament's player rows before the
        // new request.
        removeChallengeUsers();
        if (noUsersAvailable != null)
        {
            Destroy(noUsersAvailable);
        }
        GetChallengeLeaderBoardData(_tournamentId);
    }

    /// <summary>
    /// Disabling NameBg on every item clears the selection mark that OnClickChallengeItem checks.
    /// </summary>
    void RefreshChallengeItemsColor()
    {
        for (int i = 0; i < challengeGrid.transform.childCount; i++)
        {
            challengeGrid.transform.GetChild(i).transform.FindChild("NameBg").GetComponent<UISprite>().enabled = false;
        }
    }
    /// <summary>
    /// Turns tournament hashtables into ChallengeItems, sorts them by id from high to low, and adds
    /// up to four visible items whose eventType is not 2, one per frame. The first item added is
    /// selected automatically and its leaderboard requested.
    /// </summary>
    IEnumerator LoadChallengeLeaderBoardCellDetails()
    {

        UnityEngine.Object leaderBoardItem = Resources.Load("PVP/Prefabs/ChallengeItem");
        List<ChallengeItem> challengeItemsList = new List<ChallengeItem>();
        ArrayList tournamentList = (tournamentsHash["list"] as Hashtable)["single"] as ArrayList;
        for (int i = 0; i < tournamentList.Count; i++)
        {
            challengeItemsList.Add(new ChallengeItem(tournamentList[i] as Hashtable)); 
        }
        // Sorting ascending then reversing gives descending order; for example, ids 3, 7, 5 become
        // 7, 5, 3.
        challengeItemsList.Sort((x, y) => x.tournamentId.CompareTo(y.tournamentId));
        challengeItemsList.Reverse();
        for (int i = 0; i < challengeItemsList.Count; i++)
        {

            ChallengeItem _challengeItem = challengeItemsList[i];
            if (_challengeItem.eventType == 2)
            {
                continue;
            }
            if (_challengeItem.isVisible == false)
            {
                continue;
            }
            // Once more than three items exist, the rest are skipped, which caps the list at four.
            if (challengeGrid.transform.childCount > 3)
            {
                continue;
            }

            GameObject cell = Instantiate(leaderBoardItem) as GameObject;
            if (challengeGrid != null)
            {
                cell.transform.parent = challengeGrid.transform;
            }
            cell.transform.FindChild("NameBg/Name").GetComponent<UILabel>().text = _challengeItem.tournamentName ;
            cell.transform.FindChild("tournamentId").GetComponent<UILabel>().text = _challengeItem.tournamentId.ToString() ;
            // The label named eligibleLevel is filled with the item's eventType.
            cell.transform.FindChild("eligibleLevel").GetComponent<UILabel>().text = _challengeItem.eventType.ToString();

            cell.transform.localScale = Vector3.one;

            if (ScreenResolution.g_bIsiPadResolution == true)
            {
                if (challengeGrid != null)
                {
                    challengeGrid.GetComponent<UIGrid>().cellHeight = 80.0f;    
                }
                cell.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
            }


            // NGUI resolves OnClickChallengeItem by name. Parameter 0 is its sprite argument and
            // parameter 1 its tournament id, so the order here must match that method's signature.
            EventDelegate _ptrClickdelgate = new EventDelegate(this, "OnClickChallengeItem");
            _ptrClickdelgate.parameters[0].value = cell.transform.FindChild("NameBg").GetComponent<UISprite>();
            _ptrClickdelgate.parameters[1].value = _challengeItem.tournamentId;

            cell.GetComponent<UIButton>().onClick.Add(_ptrClickdelgate);


            if (challengeGrid != null)
            {
                // A count of 1 right after parenting means this is the first item, so it is
                // highlighted and loaded without a click.
                if (challengeGrid.transform.childCount == 1)
                {
                    cell.transform.FindChild("NameBg").GetComponent<UISprite>().enabled = true;
                    GetChallengeLeaderBoardData(_challengeItem.tournamentId);
                }
                challengeGrid.GetComponent<UIGrid>().Reposition();
            }
            else
            {
                Destroy(cell);
            }
            yield return null;

        }
        if (challengeGrid != null)
        {
            // No qualifying items: the loading label is removed so the screen is not left blocked,
            // and "No Events Available..." is shown.
            if (challengeGrid.transform.childCount <= 0)
            {
                if (loadingMessage != null)
                {
                    Destroy(loadingMessage);
                }
                Transform _trans = transform.FindChild("Menu_Center");
                CreateNoUsersAvailableText(_trans, "No Events Available...", new Vector3(0f, -50f, 0f));
            }
            challengeGrid.GetComponent<UIGrid>().repositionNow = true;
            challengeGrid.transform.localPosition = new Vector3(-50f, 0f, 0f);
        }
    }

    /// <summary>
    /// Draws challengeUsersList the way LoadLeaderBoardCellDetails draws player rows, but the
    /// right-hand column shows the row's score as a time. Rows whose time is zero or less are
    /// removed.
    /// </summary>
    IEnumerator LoadChallengeLeaderBoardCellUsersDetails()
    {

        UnityEngine.Object leaderBoardItem = Resources.Load("PVP/Prefabs/ChallengeUserItem");
        List<System.Collections.Hashtable> usersList = challengeUsersList;
        if (usersList.Count <= 0)
        {
            yield return null;
        }
        usersList.Sort((x, y) => int.Parse(x["rank"].ToString()).CompareTo(int.Parse(y["rank"].ToString())));
        OTSpriteAtlasCocos2D m_pOTContainer = GameObject.Find("OT/Containers/heads").GetComponent<OTSpriteAtlasCocos2D>();

        while (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_GUILDS) == null)
        {
            if (!BundleDownloader.isBundleLoading)
            {
                BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_GUILDS, null);
            }
            yield return null;
        }
        UIAtlas guildAtlas = Utility.instantiateAtlasFromBundle(BundleDownloader.BUNDLEID.PVP_GUILDS, "Guilds_prefab");
        for (int i = 0; i < usersList.Count; i++)
        {

            GameObject cell = Instantiate(leaderBoardItem) as GameObject;
            if (challengeUsersGrid != null)
            {
                cell.transform.parent = challengeUsersGrid.transform;
            }

            cell.transform.FindChild("Id/IdText").GetComponent<UILabel>().text = usersList[i]["rank"].ToString();
            cell.transform.FindChild("Name/NameText").GetComponent<UILabel>().text = usersList[i]["shipname"].ToString();
            cell.transform.FindChild("Rank/GuildImg").GetComponent<UISprite>().color = Color.white;
            cell.transform.localScale = Vector3.one;            

            // The score is treated as seconds and converted to milliseconds for Time_HHMMSS; for
            // example, "125" gives 125000.
            int timeInMilliSec = int.Parse(usersList[i]["score"].ToString()) * 1000;
            if (panelType == PANEL_TYPE.CHALLENGELIST)
            {
                cell.transform.FindChild("Rank/RankPoints").GetComponent<UILabel>().text = new Time_HHMMSS(timeInMilliSec).formattedTime;
            }

          
          
            Debug.Log("UserName: " + usersList[i]["username"].ToString() + " MyName: " + DownloadContentManager.getInstance().getSKUserID());
            if (usersList[i]["username"].ToString() == DownloadContentManager.getInstance().getSKUserID())
            {
                cell.transform.FindChild("Id").GetComponent<UISprite>().color = new Color32(249, 176, 46, 255);
                cell.transform.FindChild("Name").GetComponent<UISprite>().color = new Color32(41, 186, 255, 255);
                cell.transform.FindChild("Rank").GetComponent<UISprite>().color = new Color32(154, 154, 154, 255);
            }

            if (ScreenResolution.g_bIsiPadResolution == true)
            {
                if (challengeUsersGrid != null)
                {
                    challengeUsersGrid.GetComponent<UIGrid>().cellHeight = 80.0f;
                }
                cell.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
            }

            int dpIndex = int.Parse(SessionManager.SharedInstance().GetPlayerDpName());
            if (usersList[i].Contains("imageindex") && usersList[i]["imageindex"].ToString() != string.Empty)
            {
                dpIndex = int.Parse(usersList[i]["imageindex"].ToString());
            }
            else
            {
                dpIndex = int.Parse(SessionManager.SharedInstance().GetPlayerDpName());
            }

            GameObject profilepic = cell.transform.FindChild("Name/ProfilePicture").gameObject;
            OTSprite image = profilepic.transform.FindChild("dp").GetComponent<OTSprite>();
            image.spriteContainer = m_pOTContainer;           
            image.frameIndex = dpIndex;
            image.ForceUpdate();
            setDPScale(image, 1.0f, 1.04f, false);

            image.gameObject.layer = LayerMask.NameToLayer("OTClip");

            // Destroy takes effect at the end of the frame, so the Reposition below still counts
            // this cell once; the next layout drops it.
            if (timeInMilliSec <= 0)
            {
                Destroy(cell);
            }

            if (challengeUsersGrid != null)
            {
                challengeUsersGrid.GetComponent<UIGrid>().Reposition();
            }
            else
            {
                Destroy(cell);
            }
            yield return null;
        }
        if (challengeUsersGrid != null)
        {
            challengeUsersGrid.GetComponent<UIGrid>().repositionNow = true;
        }

    }

    /// <summary>
    /// Stops both challenge loaders, then empties challengeGrid and challengeUsersGrid with the
    /// same unparent-then-destroy loop as removeLeaderBoardContent. If challengeGrid is already
    /// empty, the method returns before touching challengeUsersGrid.
    /// </summary>
    void removeChallengeLeaderBoardContent()
    {
        StopCoroutine("LoadChallengeLeaderBoardCellUsersDetails");
        StopCoroutine("LoadChallengeLeaderBoardCellDetails");

        int _cellCount = challengeGrid.transform.childCount;

        if (_cellCount <= 0)
        {
            return;
        }

        while (challengeGrid.transform.childCount > 0)
        {
            Transform _child = challengeGrid.transform.GetChild(0);
            _child.parent = null;
            Destroy(_child.gameObject);
        }

        _cellCount = challengeUsersGrid.transform.childCount;

        if (_cellCount <= 0)
        {
            return;
        }

        while (challengeUsersGrid.transform.childCount > 0)
        {
            Transform _child = challengeUsersGrid.transform.GetChild(0);
            _child.parent = null;
            Destroy(_child.gameObject);
        }

    }



    /// <summary>
    /// Empties only the player rows of the selected tournament and leaves the tournament items in
    /// place, so another item can be chosen.
    /// </summary>
    void removeChallengeUsers()
    {
        StopCoroutine("LoadChallengeLeaderBoardCellDetails");

        int _cellCount = challengeUsersGrid.transform.childCount;

        if (_cellCount <= 0)
        {
            return;
        }

        while (challengeUsersGrid.transform.childCount > 0)
        {
            Transform _child = challengeUsersGrid.transform.GetChild(0);
            _child.parent = null;
            Destroy(_child.gameObject);
        }

    }
}
