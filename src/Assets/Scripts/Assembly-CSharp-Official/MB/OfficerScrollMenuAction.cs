/*
 * Officer picker screen in which a tap, delivered as EVENT_FIRST, is raycast from the GameUI
 * camera. The tapped row's code label becomes the selected OfficerId. Taps are taken only while
 * m_bIsenableTap is true. It is set on enable, and cleared on disable, on main-menu display and on
 * the training-info event. Update turns it back on after half a second once m_btimerfortap is
 * true. Next opens training info for the selected officer from the session's purchased officers,
 * and Exit clears the selection. Both reset every row to its unselected look.
 */
using UnityEngine;
using System.Collections;

public class OfficerScrollMenuAction : MonoBehaviour, IEventListener
{
    private UIScrollView m_ScrollingPanel;
    private Camera gameCamera;

    /// <summary>
    /// m_btimerfortap starts the re-enable countdown in Update, m_fenableTap counts its seconds,
    /// and m_bIsenableTap gates tap handling.
    /// </summary>
    public static bool m_btimerfortap; 
    public float m_fenableTap;
    public static bool m_bIsenableTap = false;

    /// <summary>
    /// Static selected officer code; null means no officer is selected.
    /// </summary>
    public static string OfficerId;

    public void Start()
    {
        // GetOfficerObject raycasts from this camera, so Start must run before the first tap is
        // handled.
        gameCamera = GameObject.Find("GameUI/Camera").camera;
    }

    void OnEnable()
    {
        // Each time the screen is shown, taps are allowed again and listeners are added; OnDisable
        // and OnDestroy remove them.
        m_bIsenableTap = true;
        RegisterEvents();

        EventDelegate NewEvent = new EventDelegate(this, "OnClickExit");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(NewEvent);
    }

    void OnDestroy()
    {
        UnRegisterEvents();
    }

    void OnDisable()
    {
        m_bIsenableTap = false;
        UnRegisterEvents();
    }

    public void Update()
    {
        if (m_btimerfortap)
        {
            // Example: at 60 fps deltaTime is about 0.0167, so roughly 30 frames pass before the
            // counter reaches 0.5 and taps come back on; the counter then resets to 0.
            if (m_fenableTap < 0.5f)
            {
                m_fenableTap = m_fenableTap + 1 * Time.deltaTime;
            }
            else
            {
                m_fenableTap = 0;
                m_btimerfortap = false; m_bIsenableTap = true;
            }
        }
    }

    public void RegisterEvents()
    {
        // EVENT_FIRST carries the tap, and the other two events switch taps off.
        EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERTRAININGINFO_CLICK, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_MAINMENU, this);
    }

    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERTRAININGINFO_CLICK, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_MAINMENU, this);
    }

    public GameObject GetOfficerObject(Vector2 touchPos)
    {
        Ray ray = gameCamera.ScreenPointToRay(touchPos);
        RaycastHit hit;
        // Returns the first collider hit along the ray at any distance, or null; the caller still
        // checks that the object has a code child.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider)
        {
            GameObject hitObject = hit.collider.gameObject;
            return hitObject;
        }
        return null;
    }

    public void OnClickExit()
    {
        // The selection is cleared first so no old OfficerId remains after leaving.
        SetOfficerId(null);

        // Each row has enable and disable children, and showing disable returns the row to its
        // unselected state.
        GameObject parent = transform.FindChild("CenterAnchor/ScrollPanel/ScrollViewForOfficers").gameObject;
        foreach (Transform child in parent.transform)
        {
            child.FindChild("enable").gameObject.SetActive(false);
            child.FindChild("disable").gameObject.SetActive(true);
        }

        ResetColor(parent);
        // Showing the main menu also reaches this object's own listener, which turns taps off.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1, false, 1);
    }

    public void OnClickNext()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1, false, 1);
        Hashtable h = new Hashtable();
        h.Add("OfficerId", OfficerId);
        h.Add("isStarfleet", true);

        Hashtable setupValues = SessionManager.SharedInstance().GetOfficerDetailsSession();
        // The purchased table is keyed by officer code, and OfficerInfo is built from the entry
        // for the current OfficerId, so an officer must be selected first.
        Hashtable purchased = setupValues["PurchasedOfiicerCodes"] as Hashtable;
        OfficerInfo o = new OfficerInfo((Hashtable)purchased[OfficerId]);
        h.Add("OfficerInfo", o);

        // This event also reaches Event_Handler_Callback here and disables taps.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERTRAININGINFO_CLICK, h);

        GameObject parent = transform.FindChild("CenterAnchor/ScrollPanel/ScrollViewForOfficers").gameObject;
        foreach (Transform child in parent.transform)
        {
            child.FindChild("enable").gameObject.SetActive(false);
            child.FindChild("disable").gameObject.SetActive(true);
        }
        ResetColor(parent);
    }

    public void OnClickMove()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1, false, 1);
        // The payload is Map.GetTiletoMove(); the selected officer is not sent.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMMOVE_START, Map.GetTiletoMove());
    }

    public static string GetOfficerId()
    {
        return OfficerId;
    }

    public static void SetOfficerId(string id)
    {
        OfficerId = id;
    }
    public void Event_Handler_Callback(EventId type, System.Object data)
    {
        switch (type)
        {
            case EventId.EVENT_FIRST:
                // A tap runs these steps: raycast, require a code child, take its text as
                // OfficerId, reset the sibling tints through the parent, tint this row's disable
                // sprite blue, then request the officer's details.
                if (m_bIsenableTap)
                {
                    GameObject hitedObject = GetOfficerObject(Input.mousePosition);
                    if (hitedObject != null)
                    {
                        if (hitedObject.transform.FindChild("code") != null)
                        {
                            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_InfoTap, 1, false, 1);
                            OfficerId = hitedObject.transform.FindChild("code").GetComponent<UILabel>().text;
                            // Every sibling is reset to the dark tint first, so only the tapped
                            // row stays highlighted.
                            ResetColor(hitedObject.transform.parent.gameObject);
                            hitedObject.transform.FindChild("disable").GetComponent<UISprite>().color = new Color32(55, 115, 167, 255);
                            Hashtable content = new Hashtable();
                            content.Add("OfficerId", OfficerId);
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISPLAYOFFICER_DETAILS, content);
                            hitedObject = null;
                        }
                    }

                }
                break;
            // Both events share one case and turn taps off.
            case EventId.EVENT_SHOW_MAINMENU:
            case EventId.EVENT_OFFICERTRAININGINFO_CLICK:
                m_bIsenableTap = false;
                break;
        }


    }

    /// <summary>
    /// Every child of parent must have a disable child with a UISprite, which gets the dark
    /// unselected tint.
    /// </summary>
    public static void ResetColor(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            child.transform.FindChild("disable").GetComponent<UISprite>().color = new Color32(21, 46, 68, 255);
        }
    }
}
