/*
 * Handles input on a panel of room scroll items. Tapping is gated by shared static flags: a touch
 * end starts a half-second timer in Update, after which EVENT_FIRST may pick the room under the
 * pointer by raycast, and a touch move or a confirmed room placement turns tapping off again. A
 * picked item's code, description and state panels are packed into a Hashtable and sent as
 * EVENT_PERSONNELROOMSCROLL_CLICK. OnClickExclamation sends similar data as
 * EVENT_SHOW_ROOMSCREENINFO and keeps it for one room code, so DilithiumPurchaseMenuAction can
 * show it again. The other buttons play a sound and raise a panel event, and OnClickExit unloads
 * the room atlas.
 */
using UnityEngine;
using System.Collections;

public class EmptyRoomClickAction : MonoBehaviour, IEventListener
{
	/// <summary>
	/// Only colliders with one of these two tags count as hits in GetRoomButtonObject.
	/// </summary>
	const string TAG_SCROLL = "Roomscroll";
    const string TAG_EXCLAIM = "Exclaim";
    /// <summary>
    /// Static, so all instances share one tap gate. The timer in Update sets it, and touch-move and
    /// placement events clear it.
    /// </summary>
    public static bool m_bIsenableTap = false;
    Camera gameCamera;
    public static bool m_btimerfortap = false;
    /// <summary>
    /// Seconds counted since the last touch end while the timer runs; it goes back to 0 when the
    /// timer fires.
    /// </summary>
    public float m_fenableTap = 0;

    /// <summary>
    /// Last read state of a scroll item, kept in statics. When neither the disable nor the enable
    /// panel is active, scrollItemenable keeps its earlier value.
    /// </summary>
    public static bool scrollItemenable;
    public static bool scrollRequiresenable;
    public static bool scrollMaxLimitreached;
    string textdisplay;
    /// <summary>
    /// Written by OnClickExclamation and read through GetRoomScreenInfo.
    /// </summary>
    private static Hashtable roomScreenInfo;
    void Start()
    {
		// The camera is found by path once, and GetRoomButtonObject casts its rays through it, so
		// Start must run before any tap is handled.
		gameCamera = GameObject.Find ("GameUI/Camera").camera;
		RegisterEvents();
    }
    void OnDestroy()
    {
		UnRegisterEvents();
    }
    public void Update()
    {
        // At 60 frames a second about 30 frames pass before the count reaches 0.5. The frame after
        // that resets it and opens the tap gate.
        if (m_btimerfortap)
        {
            if (m_fenableTap < 0.5f)
            {
                m_fenableTap += 1 * Time.deltaTime;
            }
            else
            {
                m_fenableTap = 0;
                m_btimerfortap = false;
                m_bIsenableTap = true;
            }
        }
    }
    public void OnEnable()
    {
        EventDelegate eb = new EventDelegate(this, "OnClickExit");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(eb);
    }

    public void OnClickExit()
    {
        UIController.GetSharedInstance().isRoomStore = false;
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMPANEL_EXIT);

        // The texture is reached through the material, so it is unloaded first. The roomAtlases
        // reference is then cleared and must be set again before this runs another time.
        Resources.UnloadAsset(MainDriver.GetSharedInstance().roomAtlases.spriteMaterial.mainTexture);
        Resources.UnloadAsset(MainDriver.GetSharedInstance().roomAtlases.spriteMaterial);
        MainDriver.GetSharedInstance().roomAtlases = null;
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1.0f, false, 1, -1);
    }

    public void OnClickScrollRooms()
    {
    }

    public void OnClickPersonnel()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMPANEL_PERSONNEL);
    }

    public void OnClickOperations()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMPANEL_OPERATIONS);
    }

    public void OnClickScience()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMPANEL_SCIENCE);
    }

    public void OnClickSecurity()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMPANEL_SECURITY);
    }

    public void OnClickFederationExchange()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1.0f, false, 1, -1);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Open, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_STORE);
    }

    public static Hashtable GetRoomScreenInfo()
    {
        return roomScreenInfo;
    }

    public void OnClickExclamation()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1.0f, false, 1, -1);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1);
        Hashtable roomData = new Hashtable();
        // The hit here is the exclamation object, so the room's labels and panels are read from
        // its parent. EVENT_FIRST reads them from the scroll object itself.
        GameObject touchedroomObject = GetRoomButtonObject(Input.mousePosition);
        string roomCode = touchedroomObject.transform.parent.FindChild("code").GetComponent<UILabel>().text; 
        if (touchedroomObject.transform.parent.FindChild("UIdisable").gameObject.activeSelf)
        {
            scrollItemenable = false;
        }
        else if (touchedroomObject.transform.parent.FindChild("UIenable").gameObject.activeSelf)
        {
            scrollItemenable = true;
        }
        if (touchedroomObject.transform.parent.FindChild("UIRequires").gameObject.activeSelf)
        {
            scrollRequiresenable = true;
        }
        else if (!touchedroomObject.transform.parent.FindChild("UIRequires").gameObject.activeSelf)
        {
            scrollRequiresenable = false;
        }
        if (touchedroomObject.transform.parent.FindChild("UIMaxLimit").gameObject.activeSelf)
        {
            scrollMaxLimitreached = true;
        }
        else if (!touchedroomObject.transform.parent.FindChild("UIMaxLimit").gameObject.activeSelf)
        {
            scrollMaxLimitreached = false;
        }
        bool isbuild = true; 
        roomData.Add("roomCode", roomCode);
        roomData.Add("isbuild", isbuild);
        roomData.Add("itemenable", scrollItemenable.ToString());
        roomData.Add("requireenable", scrollRequiresenable.ToString());
        roomData.Add("maxlimitenable", scrollMaxLimitreached.ToString());
        // The clicked tile comes from Map, not from this panel.
        roomData.Add("tile", Map.GetClickedTile());
        // Only this room code's data is kept for DilithiumPurchaseMenuAction.OnClickExit. It also
        // clears isRoomStore, which EVENT_FIRST sets for the same code.
        if (roomCode.Equals("o1925"))
        {
            roomScreenInfo = roomData;
            UIController.GetSharedInstance().isRoomStore = false;
        }
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ROOMSCREENINFO, roomData);
    }
    #region Event-Register
    /// <summary>
    /// Start registers these six events and OnDestroy removes the same six.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_END, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_MOVING, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_PERSONNELROOMSCROLL_CLICK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKNO, this);
    }

    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PERSONNELROOMSCROLL_CLICK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKNO, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_MOVING, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_END, this);
    }
    #endregion

    #region Collider Methods
    /// <summary>
    /// Physics.Raycast reports only the nearest collider. An untagged collider in front of an item
    /// therefore makes this return null, as does a miss.
    /// </summary>
    public  GameObject GetRoomButtonObject(Vector2 touchPos)
    {
        RaycastHit hit;

        Ray ray = gameCamera.ScreenPointToRay(touchPos);

        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider)
        {
            if (hit.collider.tag == TAG_SCROLL || hit.collider.tag == TAG_EXCLAIM)
            {
                return hit.collider.gameObject;
            }
        }
        return null;
    }
    #endregion
	#region IEventListener Meambers
	public void Event_Handler_Callback (EventId type, object data)
	{
		switch(type)
		{
		case EventId.EVENT_FIRST:
            // Taps are ignored until the half-second timer in Update has opened the gate.
            if (m_bIsenableTap == true)
            {
                GameObject roomScrollObject = GetRoomButtonObject(Input.mousePosition);
                
			    if(roomScrollObject != null)
			    {
                    string roomDescription = roomScrollObject.transform.FindChild("UILabelDescription").GetComponent<UILabel>().text;
                    string code = roomScrollObject.transform.FindChild("code").GetComponent<UILabel>().text;
                    if (roomScrollObject.transform.FindChild("UIdisable").gameObject.activeSelf)
                    {
                        scrollItemenable = false;
                    }
                    else if (roomScrollObject.transform.FindChild("UIenable").gameObject.activeSelf)
                    {
                        scrollItemenable = true;
                    }
                    if (roomScrollObject.transform.FindChild("UIRequires").gameObject.activeSelf)
                    {
                        scrollRequiresenable = true;
                        // textdisplay is overwritten only when the requirement panel is active.
                        // Otherwise the text read on an earlier tap is sent under "text".
                        textdisplay = roomScrollObject.transform.FindChild("UIRequires/lbl_RoomsRequired").GetComponent<UILabel>().text;
                    }
                    else if (!roomScrollObject.transform.FindChild("UIRequires").gameObject.activeSelf)
                    {
                        scrollRequiresenable = false;
                    }
                    if (roomScrollObject.transform.FindChild("UIMaxLimit").gameObject.activeSelf)
                    {
                        scrollMaxLimitreached = true; 
                    }
                    else if (!roomScrollObject.transform.FindChild("UIMaxLimit").gameObject.activeSelf)
                    {
                        scrollMaxLimitreached = false; 
                    }
                    Hashtable roomScroll = new Hashtable();
				    roomScroll.Add("roomName", roomDescription);
				    roomScroll.Add("roomId", code);
                    roomScroll.Add("itemenable", scrollItemenable.ToString());
                    roomScroll.Add("requireenable", scrollRequiresenable.ToString());
                    roomScroll.Add("maxlimitenable", scrollMaxLimitreached.ToString());
                    roomScroll.Add("text", textdisplay);
                    // Marks the room store as active for this code; OnClickExclamation and the
                    // panel's OnClickExit clear it.
                    if(code.Equals("o1925"))
                    {
                        UIController.GetSharedInstance().isRoomStore = true;
                    }
				    EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_PERSONNELROOMSCROLL_CLICK,roomScroll);
				    roomScrollObject = null;
			    }
            }
		break;
		// Starts the tap timer, and Update opens the gate half a second later.
		case EventId.EVENT_TOUCH_END:
            m_btimerfortap = true;
		break;
        // Moving or confirming a placement closes the gate at once, so a drag or placement touch
        // does not also select a room.
        case EventId.EVENT_TOUCH_MOVING:
            case EventId.EVENT_ROOMTRAINING_SPEEPUP:
		case EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES:
            m_bIsenableTap = false;
		break;
		}
	}
	#endregion
}
