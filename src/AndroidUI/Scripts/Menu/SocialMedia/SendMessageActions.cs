/*
 * Handles taps on the social message panel: each button plays a sound and raises an event through
 * the shared EventHandler, and the Twitter and Facebook buttons pass a Hashtable payload. OnEnable
 * hands OnClickBack to UIController as the device back-button delegate, and OnClickBack closes the
 * panel by destroying its GameObject. Email is requested only after a connectivity check passes.
 */
using UnityEngine;
using System.Collections;

public class SendMessageActions : MonoBehaviour
{
	public void OnClickBack()
	{
		// The close sound and the social-menu click event both come before Destroy.
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_HUD_Button_Close);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENUSOCIAL_CLICK);
		Destroy(gameObject);
	}
	
	public void OnEnable()
	{
		// EventDelegate names its target method by string, so renaming OnClickBack breaks this
		// binding without a compile error.
		EventDelegate del = new EventDelegate(this, "OnClickBack");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(del);
	}
	
	public void OnClickSendTweet()
	{ 
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		Hashtable tweets = new Hashtable();
		tweets.Add("description",string.Empty);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TWITTER_POST_MESSAGE,(object)tweets);
	}
	
	
	public void OnClickSendFacebookMessage()
	{
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		// The static flag on MenuSocialScreen is set before the event is raised.
		MenuSocialScreen.isFromFBButton = true;
		Hashtable resultTable = new Hashtable();
		resultTable.Add("description",string.Empty);
		// Unlike the tweet payload, which carries only "description", this payload also carries
		// "type" set to "sendmessage".
		resultTable.Add("type","sendmessage");
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_POST_MESSAGE,(object)resultTable);
	}
	public void OnClickSendEmail()
	{ 
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		// If the check fails, a native OK popup is shown and the method returns, so
		// EVENT_SEND_EMAIL is not raised.
		if(!Utility.isInternetAvailable(3000f))
		{
			// The popup's GameObject is assigned before Init is called on it.
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE,Const.NO_NETWORK_ALERT_MESSAGE,"Ok",string.Empty);
			return;
		}
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SEND_EMAIL);
	}
}
