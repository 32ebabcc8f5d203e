/*
 * Shows a credits panel that scrolls upward on its own and wraps back to the bottom after it
 * passes the top. Touch events pause the scroll. A touch start sets a flag, and a touch end starts
 * a one-second timer. Scrolling resumes when that timer's destruction event arrives. OnEnable
 * resets the panel position, links its animated sprites to a shared sprite container, and
 * registers the back-button handler. The event listeners are added in Start and removed in
 * OnDestroy.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class CreditsButtonAction:MonoBehaviour,IEventListener
{
    /// <summary>
    /// Holds the timer started by the latest touch end. While it is non-null, MovePanelsUp skips
    /// the scroll step.
    /// </summary>
    private Timer m_ptrTimer;
    /// <summary>
    /// True from a touch start until the next touch end. While it is true, auto-scroll is paused.
    /// </summary>
    private bool m_bTap;
    private GameObject m_ptrDraggableCreditPanel;
    /// <summary>
    /// Scroll speed in units per second. MovePanelsUp scales it by Time.deltaTime.
    /// </summary>
    float m_fSpeed = 0.5f;

    void Start()
    {
        m_ptrDraggableCreditPanel = transform.FindChild("Credits_Draggable").gameObject;
        RegisterEvents();
    }

    /// <summary>
    /// Parses CreditNew.plist from streaming assets. The plist must hold a "CreditsData"
    /// dictionary, and each entry must have "Designation" and "Organization" strings. Each entry
    /// becomes a bold white 50-size designation label under the panel, with a 44-size organization
    /// label as its child.
    /// </summary>
    void SetCreditValues()
    {
        String sPath = Application.streamingAssetsPath + "/CreditNew.plist";
        Hashtable m_ptrCreditDict = new Hashtable();   
        if (File.Exists(sPath))
        {
            PListManager.ParsePListFile(sPath, ref m_ptrCreditDict);
        }
        
        Hashtable m_ptrCreditsDataDict = m_ptrCreditDict["CreditsData"] as Hashtable;
        Debug.Log("m_CreditsDataDict Count: " + m_ptrCreditsDataDict.Count);
        foreach (string key in m_ptrCreditsDataDict.Keys)
        {
            Hashtable _dummyData = m_ptrCreditsDataDict[key] as Hashtable;
            GameObject DesignationLabel;
            DesignationLabel = new GameObject();
            DesignationLabel.transform.parent = m_ptrDraggableCreditPanel.transform;
            DesignationLabel.AddComponent<UILabel>();
            DesignationLabel.GetComponent<UILabel>().text = _dummyData["Designation"].ToString();
            DesignationLabel.GetComponent<UILabel>().fontStyle = FontStyle.Bold;
            DesignationLabel.GetComponent<UILabel>().fontSize = 50;
            DesignationLabel.GetComponent<UILabel>().color = Color.white;
            DesignationLabel.GetComponent<UILabel>().name = _dummyData["Designation"].ToString();
            DesignationLabel.name = _dummyData["Designation"].ToString();
            DesignationLabel.GetComponent<UILabel>().trueTypeFont = Resources.Load("Common/Fonts/HelveticaUltra_Comp") as Font;
            // Every designation label gets the same local position, (0, 100, 0).
            DesignationLabel.transform.localPosition = new Vector3(0, 100, 0);
         
            GameObject NameLabel = new GameObject();
            NameLabel.AddComponent<UILabel>();
            NameLabel.GetComponent<UILabel>().text =_dummyData["Organization"].ToString();
            NameLabel.GetComponent<UILabel>().fontStyle = FontStyle.Bold;
            NameLabel.GetComponent<UILabel>().fontSize = 44;
            NameLabel.GetComponent<UILabel>().color = Color.white;
            // Parenting the organization label to its designation label makes the two move
            // together.
            NameLabel.transform.parent = DesignationLabel.transform;
            NameLabel.name = _dummyData["Organization"].ToString();
            NameLabel.GetComponent<UILabel>().trueTypeFont = Resources.Load("Common/Fonts/HelveticaUltra_Comp") as Font;
            NameLabel.transform.localScale = Vector3.one;
        }
    }


    /// <summary>
    /// Reuses the "CreditsImages" container if one exists; otherwise it instantiates one from
    /// Resources.
    /// </summary>
    void OnEnable()
    {
        GameObject SpriteContainer = null;
        if (OT.ContainerByName("CreditsImages") == null)
        {
            SpriteContainer = Instantiate(Resources.Load<GameObject>("Common/Prefabs/CreditsImages")) as GameObject;
        }
        else
        {
            SpriteContainer = OT.ContainerByName("CreditsImages").gameObject;
        }

        // On re-enable the panel restarts at y = 0. On the first enable OnEnable runs before
        // Start, so the field is still null and the panel is found here instead.
        if (m_ptrDraggableCreditPanel != null)
        {
            Vector3 _CreditsPanelPos = m_ptrDraggableCreditPanel.transform.localPosition;
            _CreditsPanelPos.y = 0;
            m_ptrDraggableCreditPanel.transform.localPosition = _CreditsPanelPos;
        }
        else if(m_ptrDraggableCreditPanel == null)
        {
            m_ptrDraggableCreditPanel = transform.FindChild("Credits_Draggable").gameObject;
        }

        // Passing true also picks up inactive children, so hidden sprites get the container too.
        OTAnimatingSprite[] allAnimatingSprites = m_ptrDraggableCreditPanel.GetComponentsInChildren<OTAnimatingSprite>(true);
        
        for (int spriteCount = 0; spriteCount < allAnimatingSprites.Length; spriteCount++)
        {
           allAnimatingSprites[spriteCount].spriteContainer = SpriteContainer.GetComponent<OTContainer>() ;
        }

        EventDelegate OnClickCreditsBackDelegate = new EventDelegate(this, "OnClickBack");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(OnClickCreditsBackDelegate);
    }

    void OnDestroy()
    {
        UnRegisterEvents();
    }
    
    void Update() 
    {       
       MovePanelsUp();
    }

    public void OnClickBack()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENU_CLICK);
        Destroy(this.gameObject);        
    }
    
    /// <summary>
    /// Runs every frame. At y &gt;= 5400 the panel wraps to -520. At y &lt;= -521 it snaps back to
    /// -520. Otherwise it moves up by m_fSpeed × deltaTime, unless a touch or the post-touch timer
    /// pauses it. For example, at 0.02 s per frame it moves 0.5 × 0.02 = 0.01 units.
    /// </summary>
    void MovePanelsUp()
    {        
        if (m_ptrDraggableCreditPanel.transform.localPosition.y >= 5400)
        {
            Vector3 _CreditsPanelPos = m_ptrDraggableCreditPanel.transform.localPosition;
            _CreditsPanelPos.y = -520f;
            m_ptrDraggableCreditPanel.transform.localPosition = _CreditsPanelPos;
            return;
        }
        else if (m_ptrDraggableCreditPanel.transform.localPosition.y <= -521)
        {
            Vector3 _CreditsPanelPos = m_ptrDraggableCreditPanel.transform.localPosition;
            _CreditsPanelPos.y = -520f;
            m_ptrDraggableCreditPanel.transform.localPosition = _CreditsPanelPos;
        }
        else
        {
            if (m_bTap || m_ptrTimer != null)
            {
                return;
            }
            m_ptrDraggableCreditPanel.transform.Translate(Vector3.up * m_fSpeed * Time.deltaTime);
        }

        // Reached after the snap from below, or after a scroll step, but not after the wrap from
        // the top. Disabling the SpringPanel stops its spring motion from moving the panel.
        if (m_ptrDraggableCreditPanel.GetComponent<SpringPanel>() != null)
        {
            m_ptrDraggableCreditPanel.GetComponent<SpringPanel>().enabled = false;
        }
    }
    
  #region IEvent
  public void RegisterEvents()
  {
      EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_START, this);
      EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_END, this);
      EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
  }
  
  public void UnRegisterEvents()
  {
      EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_START, this);
      EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_END, this);
      EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
  }
  
  public void Event_Handler_Callback(EventId type, System.Object data)
  {
      switch (type)
      {
          case EventId.EVENT_TOUCH_START:
              {
                  m_bTap = true;
              }
              break;
          case EventId.EVENT_TOUCH_END:
              {
                  m_bTap = false;
                  // Each touch end replaces m_ptrTimer with a new one-second timer, so the pause
                  // lasts one second from the most recent release.
                  m_ptrTimer = TimerController.SharedInstance().AddTimer(1.0f, Const.NOTIFICATION_TYPE.NONE);
              }
              break;
          case EventId.EVENT_TIMER_DESTROYED:
              {
                  if (m_ptrTimer != null)
                  {
                      // Only the destruction of the current timer clears the field. Destruction
                      // events for older timers are ignored.
                      if ((Timer)data == m_ptrTimer)
                      {
                          m_ptrTimer = null;
                      }
                  }
              }
              break;
      }
  }
  #endregion
}
