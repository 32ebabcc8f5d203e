/*
 * Bridges to a Java plugin class through AndroidJavaClass: static helpers read the Android
 * version, check or request a permission, and track don't-ask-again state in PlayerPrefs. The Java
 * handles are created lazily by whichever helper runs first. Results arrive as text in
 * permissionRequestCallbackInternal, which turns them into a bool and raises
 * PermissionRequestCallback. Awake keeps the object across scene loads and fixes its name, the
 * same name Start uses to look up the PermissionController.
 */
using UnityEngine;
using System;

public class PermissionGranter : MonoBehaviour {

	public enum AndroidPermission {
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
		BODY_SENSORS
	}
	
	private const string WRITE_EXTERNAL_STORAGE = "WRITE_EXTERNAL_STORAGE";
	
	private const string PERMISSION_GRANTED = "PERMISSION_GRANTED";
	private const string PERMISSION_DENIED = "PERMISSION_DENIED";
	private const string PERMISSION_GRANTER = "PermissionGranter";
	
	private PermissionController permissionController;

	// Use this for initialization
	void Start () {
		// Looks up by name the object that Awake renames, expecting a PermissionController on it.
		permissionController = GameObject.Find(PERMISSION_GRANTER).GetComponent<PermissionController>();
	}
	
	/// <summary>
	/// Shared by all static helpers; initialize runs on the first call of any of them.
	/// </summary>
	private static bool initialized = false;
	private static AndroidJavaClass permissionGranterClass;
	private static AndroidJavaObject activity;

	/// <summary>
	/// Raised with each permission result; PermissionController adds and removes its handler.
	/// </summary>
	public static System.Action<bool> PermissionRequestCallback = null;

	public static void GrantPermission (int permission){
		if (!initialized) {
			initialize ();
		}
		permissionGranterClass.CallStatic ("grantPermission", activity, permission);
	}
	public void Awake (){
		DontDestroyOnLoad (gameObject);
		// A fixed name lets GameObject.Find in Start locate this object by name.
		if(name != PERMISSION_GRANTER) {
			name = PERMISSION_GRANTER;
		}
	}
	
	private static void initialize(){
		// Needs the plugin's Java class and the current Unity activity, so it only works in an
		// Android player.
		permissionGranterClass = (AndroidJavaClass) new AndroidJavaClass ("com.fenrerio.unityplugins.PermissionGranter");
		AndroidJavaClass ajc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		activity = ajc.GetStatic<AndroidJavaObject> ("currentActivity");
		initialized = true;
	}
	void permissionRequestCallbackInternal(string message){
		Debug.Log ("message : " + message);
		Debug.Log ("PPPP : permission for "+(PermissionController.OPTIONS)PermissionController.selectedPermission);
		// Any text other than PERMISSION_GRANTED, PERMISSION_DENIED included, counts as refused.
		bool result = message == PERMISSION_GRANTED ? true : false;
		if(PermissionRequestCallback != null){
			PermissionRequestCallback (result);
		}
	}

	public static void checkOS ()
	{
		if (!initialized) {
			initialize ();
		}

		// Stores the result in PermissionController.osVersion instead of returning it; callers
		// read that field next.
		PermissionController.osVersion = permissionGranterClass.CallStatic<int> ("getAndroidVersion", activity);
	}

	/// <summary>
	/// Turns the plugin's boolean into a PlayerPrefs marker per permission: 0 unset, 1 after the
	/// first true, 2 once a later check returns false. True then false moves 0 to 1 to 2; false
	/// from 0 leaves 0, and 2 never changes.
	/// </summary>
	public static void checkDontAskAgain (int permission){
		if (!initialized) {
			initialize ();
		}
		bool result = permissionGranterClass.CallStatic<bool> ("checkDontAskAgain", activity,permission);
		// 3 and 2 are READ_PHONE_STATE and WRITE_EXTERNAL_STORAGE in the enums; other values only
		// call the plugin.
		if (permission == 3) {
			if(PlayerPrefs.GetInt("dontAskAgain_READ_PHONE_STATE",0) == 0 && result)
			{
				PlayerPrefs.SetInt("dontAskAgain_READ_PHONE_STATE",1);
			}
			if(PlayerPrefs.GetInt("dontAskAgain_READ_PHONE_STATE") == 1 && !result)
			{
				PlayerPrefs.SetInt("dontAskAgain_READ_PHONE_STATE",2);
			}
		}
		if (permission == 2) {
			if(PlayerPrefs.GetInt("dontAskAgain_WRITE_EXTERNAL_STORAGE",0) == 0 && result)
			{
				PlayerPrefs.SetInt("dontAskAgain_WRITE_EXTERNAL_STORAGE",1);
			}
			if(PlayerPrefs.GetInt("dontAskAgain_WRITE_EXTERNAL_STORAGE") == 1 && !result)
			{
				PlayerPrefs.SetInt("dontAskAgain_WRITE_EXTERNAL_STORAGE",2);
			}
		}
	}

	public static void GrantPermissionCheck (int permission,bool withoutDialog){
		if (!initialized) {
			initialize ();
		}
		// Same path as GrantPermission but calls the plugin's grantPermissionCheck method.
		permissionGranterClass.CallStatic ("grantPermissionCheck", activity, permission);
	}
}
