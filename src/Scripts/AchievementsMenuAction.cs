/*
 * Runs the achievements screen. Back, or the device back button, leaves the screen through the UI
 * controller. The game-center button takes one of three paths: it shows a native no-network alert
 * when offline, starts a Google Play sign-in when not yet connected, or opens the achievements UI
 * when already connected. Start swaps the button's icon sprite. Disabling the screen resets the
 * scroll panel's position and clip for the current resolution and destroys every item under it.
 */
using UnityEngine;

public class AchievementsMenuAction : MonoBehaviour {

	public static bool isInitCalled = false;
	public void OnClickBack()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1, -1);
		UIController.GetSharedInstance().SetState(UIController.EUIState.AchievementScreenExit);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENU_CLICK);
	}


    /// <summary>
    /// Runs each time the screen is shown, so OnClickBack becomes the device back-button handler
    /// while this screen is up. EventDelegate binds by method name string, so renaming OnClickBack
    /// silently breaks the binding.
    /// </summary>
    public void OnEnable()
    {
        EventDelegate cancelBtnDelegate = new EventDelegate(this, "OnClickBack");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancelBtnDelegate);
    }
    
    GameObject m_ptrGameCenterButton;
    public void Start()
    {
        // The path is looked up once, in Start. If "LeftPanel/GameCenter" is missing, FindChild
        // returns null and reading .gameObject throws.
        m_ptrGameCenterButton = transform.FindChild("LeftPanel/GameCenter").gameObject;

		//for android set the google play icon
        m_ptrGameCenterButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "PlayStoreIcon";
    }
    public void OnClickGameCenter()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1, -1);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1, -1);

        if (!Utility.isInternetAvailable())
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();
            UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE, "Ok", string.Empty);
        }
       
        else if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            // Sets a shared static flag before the sign-in request is made. It records that this
            // login began from the achievements button.
            MenuButtonAction.fromAchievementButton = true;
            ST_GPAchievements.getInstance().loginGPServices();
        }
        else
        {
            // Makes sure the show-now flag is true before the achievements UI is requested.
            if (!ST_GPAchievements.showGoogleAchievementUINow)
            {
                ST_GPAchievements.showGoogleAchievementUINow = true;
            }
           ST_GPAchievements.getInstance().showAchivmentsUI();
        }
    }

    void  destroyAllAchievementItems()
    {
        // There are two layouts, one for the iPad resolution and one for all others. In NGUI,
        // clipRange holds the clip centre (x, y) and size (width, height). Here only the vertical
        // centre and height differ: 8/390 on iPad and -27/496 otherwise.
        if (ScreenResolution.g_bIsiPadResolution)
        {
            transform.FindChild("DraggablePanel").transform.localPosition = new Vector3(0f, -80f, 0f);
            transform.FindChild("DraggablePanel").GetComponent<UIPanel>().clipRange = new Vector4(142f, 8f, 830f, 390f);
        }
        else
        {
            transform.FindChild("DraggablePanel").transform.localPosition = new Vector3(0f, -53f, 0f);
            transform.FindChild("DraggablePanel").GetComponent<UIPanel>().clipRange = new Vector4(142f, -27f, 830f, 496f);
        }

               
        // Iterating the transform while destroying its children works because Object.Destroy takes
        // effect only after the current frame's update. The items stay in the hierarchy until
        // then.
        foreach (Transform  child in transform.FindChild("DraggablePanel").transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }

    }
    /// <summary>
    /// Cleanup happens on disable rather than on destroy, so the screen shows no items the next
    /// time it is enabled. The position and clip are reset as well.
    /// </summary>
    void OnDisable()
    {
        destroyAllAchievementItems();
    }
}
