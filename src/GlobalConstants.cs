// Popup numbers by name: the ids that PopUp.CreateOKpopups and the EVENT_PURCHASEPOPUPS_ENABLE popups take.
public static class GlobalConstants
{
	// The purchase (exchange) popups shown on EVENT_PURCHASEPOPUPS_ENABLE.
	public enum ESOSPOPUPSTATES
	{
		EXCHANGE_POPUP_UPGRADE = 18,
	}

	// The OK popups of PopUp.CreateOKpopups.
	public enum ESHOWOKPOPUP
	{
		INSUFFICIENT_DILITHIUM_POPUP = 27,
	}

	// What an OK popup was shown for (CreateOKpopups' second argument).
	public enum EENSUREOKPOPUP
	{
		NONE = 0,
		HEALING_OFFICERS = 1,
	}
}
