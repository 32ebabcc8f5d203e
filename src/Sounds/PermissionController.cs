/*
 * Drives a two-step Android permission flow at startup, phone state first and storage second.
 * Start shows the splash, goes straight to the Loader scene below OS version 23, refreshes the
 * don't-ask-again markers and checks phone state. Each answer returns through
 * PermissionGranter.PermissionRequestCallback into PermissionResponseCallback, which saves it to
 * PlayerPrefs and chooses the next step. checkWithOutPopUp separates a first pass of checks from a
 * second pass of requests that ShowPopUp leads with an explanatory message, and selectedPermission
 * records which request is pending so each reply can be matched to it.
 */
using UnityEngine;

public class PermissionController : MonoBehaviour {
	/// <summary>
	/// Members line up with PermissionGranter.AndroidPermission, so WRITE_EXTERNAL_STORAGE is 2 and
	/// READ_PHONE_STATE is 3, the numbers checkDontAskAgain tests.
	/// </summary>
	public enum OPTIONS {
		NONE = 0,
		READ_EXTERNAL_STORAGE,
		WRITE_EXTERNAL_STORAGE,
		READ_PHONE_STATE,
		CALL_PHONE,
		READ_CALL_LOG,
		WRITE_CALL_LOG,
		ADD_VOICEMAIL,
		USE_SIP,
		PROCESS_OUTGOING_CALLS,
		CAMERA,
		READ_CONTACTS,
		WRITE_CONTACTS,
		GET_ACCOUNTS,
		SEND_SMS,
		RECEIVE_SMS,
		READ_SMS,
		RECEIVE_WAP_PUSH,
		RECEIVE_MMS,
		READ_CALENDAR,
		WRITE_CALENDAR,
		ACCESS_FINE_LOCATION,
		ACCESS_COARSE_LOCATION,
		RECORD_AUDIO,
		BODY_SENSORS,
		MAX_OPTIONS
	}
	/// <summary>
	/// Filled by PermissionGranter.checkOS; it stays 0 until then, which would count as below 23.
	/// </summary>
	public static int osVersion = 0;
	public static bool dontAskAgain;
	/// <summary>
	/// Cast value of the option most recently requested, read when the answer arrives to decide
	/// which step follows.
	/// </summary>
	public static int selectedPermission;
	/// <summary>
	/// True during the first pass; set false once the storage answer is saved, after which replies
	/// belong to requests started from ShowPopUp.
	/// </summary>
	bool checkWithOutPopUp = true;

	// Use this for initialization
	void Start () {
		transform.FindChild("splashScreen").gameObject.AddComponent<SpriteRenderer>();
		if (Mathf.Approximately((float)Screen.width / (float)Screen.height, (4f / 3f))){
			transform.FindChild("splashScreen").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/Images/splashScreen_iPad_sp_50");
			transform.FindChild("splashScreen").localScale = new Vector3(0.0131f,0.0131f,1f);
		}else{
			transform.FindChild("splashScreen").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/Images/splashScreen_iPhone5_sp_50");
			transform.FindChild("splashScreen").localScale = new Vector3(0.0151f,0.01565f,1f);
		}

		PermissionGranter.checkOS ();
		// Runtime permission prompts arrived with Android 6.0 (API 23), so older versions skip the
		// flow entirely.
		if (osVersion < 23)
			Application.LoadLevel ("Loader");
		else {
				// Both markers are refreshed before any request, so ShowPopUp later sees the
				// don't-ask-again state as of startup.
				PermissionGranter.checkDontAskAgain ((int)PermissionController.OPTIONS.READ_PHONE_STATE);
				PermissionGranter.checkDontAskAgain ((int)PermissionController.OPTIONS.WRITE_EXTERNAL_STORAGE);
				// Starts the chain; the storage check follows from PermissionResponseCallback.
				PermissionController.grantPermissionCheck (PermissionController.OPTIONS.READ_PHONE_STATE);
		}
	}
	public void Awake()
	{
		// The handler is added in Awake and removed in OnDestroy, since the static delegate
		// outlives this component.
		PermissionGranter.PermissionRequestCallback += new System.Action<bool>(PermissionResponseCallback);
	}
	public void OnDestroy()
	{
		PermissionGranter.PermissionRequestCallback -= PermissionResponseCallback;
	}
	public void PermissionResponseCallback(bool isPermissionGranted)
	{
		Debug.Log ("PPP Result "+isPermissionGranted);
		// First pass: a phone-state answer is saved and storage is checked next; a storage answer
		// is saved and ShowPopUp decides what comes after.
		if (checkWithOutPopUp) {
			if(selectedPermission == (int)PermissionController.OPTIONS.WRITE_EXTERNAL_STORAGE){
				if (isPermissionGranted) {
					PlayerPrefs.SetString ("WRITE_EXTERNAL_STORAGE", "1");
				} else {
					PlayerPrefs.SetString ("WRITE_EXTERNAL_STORAGE", "0");
				}
				checkWithOutPopUp = false;
				ShowPopUp ();
			}else{
				if (isPermissionGranted) {
					PlayerPrefs.SetString ("READ_PHONE_STATE", "1");
				} else {
					PlayerPrefs.SetString ("READ_PHONE_STATE", "0");
				}
				grantPermissionCheck (PermissionController.OPTIONS.WRITE_EXTERNAL_STORAGE);
			}
		} else {
			// Second pass: a storage answer ends the flow in Loader whatever it was, while a
			// phone-state answer leads to the storage request.
			if(selectedPermission == (int)PermissionController.OPTIONS.WRITE_EXTERNAL_STORAGE){
				Application.LoadLevel ("Loader");
			}else{
				grantPermission (PermissionController.OPTIONS.WRITE_EXTERNAL_STORAGE);
			}
		}
	}
	/// <summary>
	/// Goes through the plugin's grantPermission call rather than grantPermissionCheck; both
	/// helpers set selectedPermission before calling so the reply can be matched.
	/// </summary>
	public static void grantPermission(PermissionController.OPTIONS option)
	{
		selectedPermission = (int)option;
		PermissionGranter.GrantPermission((int)option);
	}
	public static void grantPermissionCheck(PermissionController.OPTIONS option)
	{
		selectedPermission = (int)option;
		PermissionGranter.GrantPermissionCheck((int)option,true);
	}
	/// <summary>
	/// Reads the saved answers as flags, a missing key counting as not granted, plus the
	/// don't-ask-again markers, where 2 means checkDontAskAgain once saw the option on and later
	/// off.
	/// </summary>
	public void ShowPopUp(){
		bool flagForReadPhoneState = false;
		bool flagForStorage = false;
		if (PlayerPrefs.HasKey ("READ_PHONE_STATE")) {
			flagForReadPhoneState = PlayerPrefs.GetString ("READ_PHONE_STATE") == "1" ? true : false;
		}
		if (PlayerPrefs.HasKey ("WRITE_EXTERNAL_STORAGE")) {
			flagForStorage = PlayerPrefs.GetString ("WRITE_EXTERNAL_STORAGE") == "1" ? true : false;
		}
		// With both markers at 2 no prompt is shown and the game continues.
		if(PlayerPrefs.GetInt("dontAskAgain_READ_PHONE_STATE") == 2 &&PlayerPrefs.GetInt("dontAskAgain_WRITE_EXTERNAL_STORAGE") == 2)
		{
			Application.LoadLevel ("Loader");
		}
		else
		{
			bool permGrantedForPhoneState = true;

			bool permGrantedForSaveData = true;
			// If one permission is at marker 2 while the other was granted, the game loads instead
			// of prompting.
			if(PlayerPrefs.GetInt("dontAskAgain_READ_PHONE_STATE") == 2 && flagForStorage)
			{
				permGrantedForSaveData = false;
			}
			if(PlayerPrefs.GetInt("dontAskAgain_WRITE_EXTERNAL_STORAGE") == 2 && flagForReadPhoneState)
			{
				permGrantedForPhoneState = false;
			}
			if(!permGrantedForPhoneState || !permGrantedForSaveData)
				Application.LoadLevel ("Loader");
			else if((!flagForReadPhoneState && !flagForStorage) || (!flagForReadPhoneState && flagForStorage)){
				MNAndroidMessage.Create ("Permissions Required","We require this permission to effectively store and maintain your game details on our server. In case there are issues, we will be able to easily access, retrieve and fix your game. Your privacy is important to us and you can rest assured these permissions will never be misused. \n If you decline permissions then you need to grant them from your phone settings ", "Ok").OnComplete += () => grantPermission (PermissionController.OPTIONS.READ_PHONE_STATE);
			}
			else if(flagForReadPhoneState && !flagForStorage){
				MNAndroidMessage.Create ("Permissions Required","We require this permission to effectively store and maintain your game details on our server. In case there are issues, we will be able to easily access, retrieve and fix your game. Your privacy is important to us and you can rest assured these permissions will never be misused. \n If you decline permissions then you need to grant them from your phone settings ", "Ok").OnComplete += () => grantPermission (PermissionController.OPTIONS.WRITE_EXTERNAL_STORAGE);
			}else{
				// Both granted, so no request is needed.
				Application.LoadLevel ("Loader");
			}

		}
	}
}
