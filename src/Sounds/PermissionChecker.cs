/*
 * Shows a splash sprite chosen by screen shape, then on Android below version 23 goes straight to
 * the Loader scene; otherwise it reads the saved permission results from PlayerPrefs and shows a
 * message for the first one not yet granted, or loads Loader when both are.
 */
using UnityEngine;

public class PermissionChecker : MonoBehaviour {

	void Start (){
		transform.FindChild("splashScreen").gameObject.AddComponent<SpriteRenderer>();
		// A 4:3 screen gets the iPad splash and scale; any other ratio gets the iPhone5 splash.
		if (Mathf.Approximately((float)Screen.width / (float)Screen.height, (4f / 3f))){
			transform.FindChild("splashScreen").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/Images/splashScreen_iPad_sp");
			transform.FindChild("splashScreen").localScale = new Vector3(0.0131f,0.0131f,1f);
		}else{
			transform.FindChild("splashScreen").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/Images/splashScreen_iPhone5_sp");
			transform.FindChild("splashScreen").localScale = new Vector3(0.0151f,0.01565f,1f);
		}

		PermissionGranter.checkOS ();
		if (PermissionController.osVersion < 23)
			Application.LoadLevel ("Loader");


		else {
			bool flagForReadPhoneState = false;
			bool flagForStorage = false;

			if (PlayerPrefs.HasKey ("READ_PHONE_STATE")) {
				flagForReadPhoneState = PlayerPrefs.GetString ("READ_PHONE_STATE") == "1" ? true : false;
			}
			if (PlayerPrefs.HasKey ("WRITE_EXTERNAL_STORAGE")) {
				flagForStorage = PlayerPrefs.GetString ("WRITE_EXTERNAL_STORAGE") == "1" ? true : false;
			}

			// This condition reduces to phone state not granted, whatever the storage flag.
			if ((!flagForReadPhoneState && !flagForStorage) || (!flagForReadPhoneState && flagForStorage)) {
				MNAndroidMessage.Create ("readPhoneState","readPhoneState", "Ok");
			}
			else if (flagForReadPhoneState && !flagForStorage) {
				MNAndroidMessage.Create ("readwriteExternalStorage","readwriteExternalStorage", "Ok");
			}
			else {
				Application.LoadLevel ("Loader");
			}
		}

	}


	void Update () {

	}
}
