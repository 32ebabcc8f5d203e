/*
 * Downloads each user's backup and current session archives, unzips them, and raises room levels
 * in the current PlacedObject.json to the backup's level when that is higher, then rezips the
 * result for upload. Downloads run as a coroutine chain: downloadOldSession always hands off to
 * downloadCurrentSession, which advances userIndex through usersList or, after the last name,
 * compares every folder under DOWNLOAD_PATH. Uploads walk the same folders through UploadSession,
 * uploadSession and addSessionFile, reusing userIndex. Most paths are built from the shared
 * userName field, so it must be set before each step, and unZipSession must run before zipSession
 * because it fills filesToZipPath.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using SimpleJSON;

public class SessionUpgradeTool : MonoBehaviour {

	/// <summary>
	/// Inserted into the path of every sessions-service URL used for download and upload.
	/// </summary>
	public static string GAME_CODE = "star-trek-live-v1-5";
	/// <summary>
	/// The user that paths and URLs are built from; downloads, comparison and uploads each
	/// overwrite it through setUserName as they advance.
	/// </summary>
	public string userName ;

	
	/// <summary>
	/// Root for the per-user log files and for the numbered log copies made on quit; set in Start.
	/// </summary>
	public static string USERSESSION_PATH = string.Empty;
	/// <summary>
	/// Relative path, so File calls resolve it against the process's working directory rather than
	/// persistentDataPath; it holds users.txt and the lists read by compareUserList.
	/// </summary>
	public static string USERSLIST_PATH = string.Empty;
	/// <summary>
	/// Each user gets a folder here holding &lt;user&gt;_old.zip, &lt;user&gt;_new.zip, their
	/// unzipped _old and _new folders and the rebuilt &lt;user&gt;_modified.zip; Start empties it
	/// on every run.
	/// </summary>
	public static string DOWNLOAD_PATH = string.Empty;

	/// <summary>
	/// Counter kept in PlayerPrefs across runs, so each quit copies the log to a new numbered file.
	/// </summary>
	public int sessionFileCount;
	
	/// <summary>
	/// Sent as the manuallyModified query value with each upload.
	/// </summary>
	public int manuallyModifiedParam = 1;

	/// <summary>
	/// Order matters: indexes 9 and 10 are the PvP files, and updateUnzipFilePath drops them by
	/// taking only the first Length - 2 names, so they must stay last.
	/// </summary>
	string[] sessionFileNames = new string[]{
		"PlacedObject.json",
		"GamePlay.json",
		"Assignment.json",
		"AssignmentAddedToList.json",
		"StoryPendingList.json",
		"CompletedAssignment.json",
		"TutorialCompleted.json",
		"OpeningMissionStatus.json",
		"SessionDetails.json",
		"PvPSession.json",
		"PVPTutorialCompleted.json"};


	/// <summary>
	/// Names to download, consumed in order by the download chain through userIndex.
	/// </summary>
	ArrayList usersList = new ArrayList();
	/// <summary>
	/// Folder names under DOWNLOAD_PATH, filled by startUploadingSession and walked by the upload
	/// chain.
	/// </summary>
	ArrayList userDirectoriesList = new ArrayList();

	/// <summary>
	/// Room key to room Hashtable, parsed from the current session's PlacedObject.json;
	/// compareSession edits it in place before it is written back.
	/// </summary>
	public Hashtable m_placedObjectHashDataNew;
	public Hashtable m_placedObjectHashDataOld;
	public Hashtable m_sessionDetailsNew;
	public Hashtable m_sessionDetailsOld;

	private UserSessionLog userSessionLog;
	/// <summary>
	/// Set by a successful zipSession and cleared by readAllUsers; OnGUI shows the Upload button
	/// only while it is true.
	/// </summary>
	bool sessionsNeedToUpload ;

	/// <summary>
	/// Absolute paths of the files to pack into _modified.zip; filled by updateUnzipFilePath during
	/// unZipSession, so it stays null until a session has been unzipped.
	/// </summary>
	string[] filesToZipPath; 

	/// <summary>
	/// Counts successful uploads; OnGUI hides the Upload button once it is above zero.
	/// </summary>
	int sessionUploadedSuccessfully = 0 ;

	/// <summary>
	/// Shared cursor: it indexes usersList during downloads and userDirectoriesList during uploads;
	/// startUploadingSession resets it to 0.
	/// </summary>
	int userIndex = 0;
	bool isUpgradationProcessComplete ;
	bool isUploadingStarted;
	bool isUserSessionUploadingComplete;
	bool isSingleUser;

	string debugAddUser = string.Empty;
	string inputUserName = string.Empty;
	public float timeElapsed ;
	float totalTimeTaken;

	string statusMessage = string.Empty;
	string infoMessage = string.Empty;

	bool isDownloadProcessStarted;

	void resetFolder(){

	}
	
	// Use this for initialization
	public void Start () {
		// Keeps the download and upload coroutine chains running while the window is not focused.
		Application.runInBackground = true;
		sessionFileCount = PlayerPrefs.GetInt("sessionFileCount",0);

		userSessionLog = new UserSessionLog ();

		DOWNLOAD_PATH = Application.persistentDataPath + "/GameResources_Unused/UserSessions/Downloads/";
		USERSESSION_PATH = Application.persistentDataPath + "/GameResources_Unused/UserSessions/";

		USERSLIST_PATH = "Assets/GameResources_Unused/UserSessions/";

		

		// Deleting and recreating the folder clears sessions from earlier runs, so
		// compareForAllDownloadedSessions sees only folders downloaded in this run.
		if(Directory.Exists(DOWNLOAD_PATH)){
			Directory.Delete(DOWNLOAD_PATH,true);
		}
		
		Directory.CreateDirectory(DOWNLOAD_PATH);

	}


	/// <summary>
	/// Second step of a user's download: saves the current session as &lt;user&gt;_new.zip, then,
	/// whether or not that worked, starts the next user's backup download or, after the last user,
	/// runs the comparison for all folders.
	/// </summary>
	IEnumerator downloadCurrentSession () {


		WWW www ;

		www = new WWW ("sessions.example/api/v1/" + GAME_CODE + "/users/get-static-session.json?username="+userName); 

		yield return www;

		if (www.error != null) {

			statusMessage = "Error in Downloading Current Session";

			userSessionLog.Append (userName + ":: Error downloading New Session : Error Description :" + www.error);

			// With three users, indexes 0 and 1 pass the Count - 1 test and advance; at index 2
			// the chain ends and comparison starts.
			if(userIndex < usersList.Count - 1){
				userSessionLog.Append ("------------ ::: " + userIndex +" ::: " + userName + "   ::: ------------");
				userIndex ++;
				setUserName(usersList[userIndex].ToString().Trim());
				StartCoroutine(downloadOldSession());
			}else{
				userSessionLog.Append (" total : Downloaded " + userIndex);
				compareForAllDownloadedSessions();
			}
			
		} else {
			if(!Directory.Exists(DOWNLOAD_PATH + userName)){
				Directory.CreateDirectory(DOWNLOAD_PATH + userName);
			}

			File.WriteAllBytes(DOWNLOAD_PATH + userName + "/" + userName +"_new.zip" , www.bytes);
			
			userSessionLog.Append (userName + ":: New Session Found And downloaded Successfully");
			
			if(userIndex < usersList.Count - 1){
				userSessionLog.Append ("------------ ::: " + userIndex +" ::: " + userName + "   ::: ------------");
				userIndex ++;
				setUserName(usersList[userIndex].ToString().Trim());
				StartCoroutine(downloadOldSession());
			}else{
				userSessionLog.Append (" total : Downloaded " + userIndex);
				compareForAllDownloadedSessions();
			}
		}
	}

	public void setUserName(string user){
		userName = user;
	}

	/// <summary>
	/// First step of a user's download: fetches the backup session into &lt;user&gt;_old.zip;
	/// either outcome continues to downloadCurrentSession for the same user, so a missing backup
	/// does not stop the chain.
	/// </summary>
	IEnumerator downloadOldSession () {


		WWW www ;
		
		string url = "sessions.example/api/v1/" + GAME_CODE + "/users/getSTBackupStaticSession.json?username="+userName;

		www = new WWW (url); 
		
		yield return www;

		Debug.Log (url);

		if (www.error != null) {
			
			statusMessage = "Error in Downloading Old Session";
		
			userSessionLog.Append (userName + ":: Error downloading Old Session : Error Description : " + www.error);
			
			StartCoroutine(downloadCurrentSession());
	
		} else {

			// CreateDirectory does nothing when the folder already exists.
			Directory.CreateDirectory(DOWNLOAD_PATH + userName);

			File.WriteAllBytes(DOWNLOAD_PATH + userName + "/" + userName +"_old.zip" , www.bytes);

			// StartCoroutine runs the next download up to its first yield before the log line
			// below is written.
			StartCoroutine(downloadCurrentSession());

			userSessionLog.Append (userName + ":: Old Session Found And downloaded Successfully");

		}		
	}

	/// <summary>
	/// Unzips both archives, which also fills filesToZipPath, and compares only when both
	/// PlacedObject.json files came out; otherwise it logs and skips the user.
	/// </summary>
	public void startComparingProcess(){
		unZipSession (userName, true);
		unZipSession (userName, false);

		if(File.Exists(DOWNLOAD_PATH  + userName + "/" + userName +"_new/PlacedObject.json")
		   && File.Exists(DOWNLOAD_PATH  + userName + "/" + userName +"_old/PlacedObject.json")){
			
			userSessionLog.Append ("Unzipping Sessions Successful" );
			
			readSession (DOWNLOAD_PATH  + userName + "/" + userName +"_new/PlacedObject.json" ,true);
			readSession (DOWNLOAD_PATH  + userName + "/" + userName +"_old/PlacedObject.json" , false);
			
			userSessionLog.Append ("Reading Sessions Successful" );
			
			compareSession ();
		
		}else{

			userSessionLog.Append (" -------------#-#-#- Comparing Not done for " + userName + " #-#-#-#-Upgrade Levels  ---------------- ");
			userSessionLog.Append ("One of the PlacedObject file is missing " + userName);

		}

	}

	/// <summary>
	/// Sets level_id to 2 on every room that has one, then writes and zips; the current session
	/// must already be read and filesToZipPath set.
	/// </summary>
	public void resetLevelForUser(){
		foreach (string key in m_placedObjectHashDataNew.Keys) {
			Hashtable current_room = m_placedObjectHashDataNew[key] as Hashtable;
			if(current_room.ContainsKey("level_id")){
				current_room["level_id"] = 2;
			}
		}	

		writeSession (DOWNLOAD_PATH  + userName + "/" + userName +"_new/PlacedObject.json" , true);

		Debug.Log ("writeSession successfully");
		
		zipSession(userName);
	}

	/// <summary>
	/// Parses a PlacedObject.json into the current or the backup room table, as the flag chooses.
	/// </summary>
	public void readSession(string path , bool isCurrentSession){

		if (isCurrentSession) {
			PListManager.ParseJSONFile (path, ref m_placedObjectHashDataNew);
		}else{
			PListManager.ParseJSONFile (path, ref m_placedObjectHashDataOld);
		}

	}

	public void writeSession(string path , bool isCurrentSession){
		
		if (isCurrentSession) {
			PListManager.SaveJsonToFile (path, m_placedObjectHashDataNew);
		}else{
			PListManager.SaveJsonToFile (path, m_placedObjectHashDataOld);
		}
		
	}

	public bool isNeedModification(){


		return false;

	}

	/// <summary>
	/// For each room of the current session, finds the backup room with the same key and code and,
	/// when the backup level is higher and both are below 5, copies the backup level in. Example:
	/// current level_id 2 and backup 4 gives 4; current 4 and backup 5 is left alone, since 5 is
	/// not below 5. A missing level_id counts as 1, and a current level of 0 ends the search for
	/// that room. Changed sessions are written, zipped and logged; unchanged ones are only logged.
	/// </summary>
	public void compareSession(){


		int roomsAffected = 0;
		int roomsUpdated = 0;

		userSessionLog.Append (" ------------- Comparing Sessions for " + userName +" Upgrade Levels  ---------------- ");

		ArrayList list_of_rooms = new ArrayList();

		if(m_placedObjectHashDataNew != null && m_placedObjectHashDataOld != null){

			// Despite its name, oldRoomKey walks the current session's keys, and newRoomKey below
			// walks the backup's keys.
			foreach (string oldRoomKey in m_placedObjectHashDataNew.Keys) {

				Hashtable newRoom = m_placedObjectHashDataNew[oldRoomKey] as Hashtable;



				int roomUnique = 0;
				// int.Parse throws if the stored value is not a whole number; a room without the
				// field records 0.
				if(newRoom.ContainsKey("roomUniqueID")){
					roomUnique = int.Parse(newRoom["roomUniqueID"].ToString());

				}

				string oldRoomKeyRepresentation =  oldRoomKey ;


				foreach (string newRoomKey in m_placedObjectHashDataOld.Keys) {
					Hashtable oldRoom = m_placedObjectHashDataOld[newRoomKey] as Hashtable;

					int oldRoomUnique = 0;
					if(oldRoom.ContainsKey("roomUniqueID")){
						oldRoomUnique = int.Parse(oldRoom["roomUniqueID"].ToString());
					}

					bool isRoomMatchedInOldSession = false;

					// A match needs equal keys and equal code strings; reading code throws if
					// either room lacks it.
					isRoomMatchedInOldSession = oldRoomKeyRepresentation.Equals(newRoomKey) && oldRoom["code"].ToString().Equals(newRoom["code"].ToString());  

					if(isRoomMatchedInOldSession){

						//#### New Session
						int levelIdForRoomInNewSession = 1;
						
						//#### Old Session
						int levelIdForRoomInOldSession = 1;

						if(newRoom.ContainsKey("level_id")){
							levelIdForRoomInNewSession = int.Parse(newRoom["level_id"].ToString());
						}

						if(oldRoom.ContainsKey("level_id")){
							levelIdForRoomInOldSession = int.Parse(oldRoom["level_id"].ToString());
						}

						if(levelIdForRoomInNewSession == 0){
							break;
						}


						if(levelIdForRoomInOldSession > levelIdForRoomInNewSession 
						   && levelIdForRoomInNewSession < 5
						   && levelIdForRoomInOldSession <5){

							//for any reason if level_ids are not positive 
							//to make code robust we set level_id to 1 
							//if is find any invalid values.
							if(levelIdForRoomInNewSession <=0){
								levelIdForRoomInNewSession = 1;
							}
							if(levelIdForRoomInOldSession <=0){
								levelIdForRoomInOldSession = 1;
						}


								Debug.Log (" <> " + oldRoomKey + " <> " + levelIdForRoomInNewSession + " <> " + levelIdForRoomInOldSession );
								


								// Rooms are collected only so the code after the loops can test
								// whether anything changed.
								list_of_rooms.Add((int)roomUnique);

								
								newRoom["level_id"] = levelIdForRoomInOldSession;							

								userSessionLog.Append(
									getTaskName(int.Parse(newRoom["TaskName"].ToString())) 
									+ " :: "
									+ newRoom["LowestPoint"]
									+ " :: "
									+ newRoom["code"].ToString() 
									+ " Level updated from " 
									+ levelIdForRoomInNewSession + 
									" to " + levelIdForRoomInOldSession);

								// Per getTaskName, 1 is the upgrading state; once its level is
								// raised, the room is put in state 0, occupied.
								if(int.Parse(newRoom["TaskName"].ToString()) == 1){
									newRoom["TaskName"] = 0;	
								}

								roomsAffected++;
								roomsUpdated++;
								
								break;

						}
					}
				}				
			}
			if(list_of_rooms.Count > 0){

				userSessionLog.Append ("Number of Rooms Affected : " + roomsAffected);
				userSessionLog.Append ("Number of Rooms Updated : " + roomsUpdated);

				// Overwrites the unzipped current PlacedObject.json, so zipSession packs the
				// edited version.
				writeSession (DOWNLOAD_PATH  + userName + "/" + userName +"_new/PlacedObject.json" , true);

				Debug.Log ("writeSession successfully");

				statusMessage = "Rooms To Upgrade" + roomsAffected;
				
				zipSession(userName);

				if(userSessionLog != null){
					userSessionLog.writeFile(USERSESSION_PATH + userName + "_log.txt");
				}
				
			}else{
				
				statusMessage = "No Room to Upgrade";
	
				Debug.Log("There is no change found for User : " + userName + " Not Uploading any new session for this user");
				
				userSessionLog.Append ("No Change in the user old and Current session");
				userSessionLog.Append ("Finished Process for this User. Session Not Uploaded as Not required");

				if(userSessionLog != null){
					userSessionLog.writeFile(USERSESSION_PATH + userName + "_log.txt");
				}

				return;
			}

		}else if(m_placedObjectHashDataNew == null){
			Debug.Log ("There is an issues in reading current / new session ");
		}else if(m_placedObjectHashDataOld == null){
			Debug.Log ("There is an issues in reading previous / old session ");
		}

	}

	#region TaskNameIdentification

	/// <summary>
	/// Turns a TaskName code into a log label; any code not listed gives NONE.
	/// </summary>
	public string getTaskName(int taskName){
		switch (taskName) {
		case -1 :
			return "constructing";
		case 5 :
			return "Damaged";
		case 6 :
			return "Repairing";
		case 1 :
			return "Upgrading";
		case 14 :
			return "UnderTraining";
		case 15 :
			return "TrainingCompleted";
		case 0 :
			return "Occupied";
		case 12 :
			return "ResourceAssign";
		}

		return "NONE";
	}

	#endregion


	/// <summary>
	/// Packs filesToZipPath into &lt;user&gt;_modified.zip; on failure the exception is only logged
	/// and sessionsNeedToUpload keeps its earlier value.
	/// </summary>
	public void zipSession(string userName){
		string path = DOWNLOAD_PATH  + userName + "/" + userName +"_modified.zip";

		try{

			ZipUtil.Zip(path , filesToZipPath);

			userSessionLog.Append("Updated Session Zipped Successfully");

			sessionsNeedToUpload = true;

		}catch(Exception e){
			Debug.Log (e.ToString ());
		}
	}

	/// <summary>
	/// Extracts &lt;user&gt;_new.zip or &lt;user&gt;_old.zip into a folder of the same base name; a
	/// missing archive is skipped, but filesToZipPath is still rebuilt.
	/// </summary>
	public void unZipSession(string userName, bool isCurrentSession){

		string path ;

		if(isCurrentSession){
			path = DOWNLOAD_PATH  + userName + "/"  + userName +"_new.zip";
		}else{
			path = DOWNLOAD_PATH  + userName + "/"  + userName +"_old.zip";
		}

		string directoryPath;
		
		if(isCurrentSession){
			directoryPath = DOWNLOAD_PATH  + userName  + "/" + userName +"_new";
		}else{
			directoryPath = DOWNLOAD_PATH  + userName + "/" + userName +"_old";
		}

		if(File.Exists(path)){
				try{
					ZipUtil.Unzip(path , directoryPath);
				}catch(Exception e){
					Debug.Log (e.ToString ());
				}
		}

		updateUnzipFilePath (isCurrentSession);

	}

	/// <summary>
	/// Starts a download for the current userName alone; the log lines are appended before the
	/// empty-name check.
	/// </summary>
	public void startProcess(){
		userSessionLog.Append ("--------------------------------------------------------------------");
		userSessionLog.Append ("User -> " + userName + " Process Started");

		if(string.IsNullOrEmpty(userName)){
			Debug.Log ("Please enter the user name User Name is missing");
			return;
		}

		resetFolder ();

		StartCoroutine(downloadOldSession());
	}

	/// <summary>
	/// Builds filesToZipPath from the _new folder: nine files when neither PvP file is there, all
	/// eleven otherwise. The paths always point into _new because the flag is set to true before
	/// the loop.
	/// </summary>
	public void updateUnzipFilePath(bool isCurrentSession){
		if(!File.Exists((DOWNLOAD_PATH  + userName + "/" + userName +"_new/" + sessionFileNames[9]))  
		   && !File.Exists((DOWNLOAD_PATH  + userName + "/" + userName +"_new/" + sessionFileNames[10]))){

			filesToZipPath = new string[sessionFileNames.Length -2];

		}else{
			filesToZipPath = new string[sessionFileNames.Length];
		}

		isCurrentSession = true;
		
		for (int i = 0; i < filesToZipPath.Length; i++) {

			if(isCurrentSession){
				filesToZipPath[i] = DOWNLOAD_PATH   +  userName + "/" + userName +"_new/" + sessionFileNames[i];		
			}else{
				filesToZipPath[i] = DOWNLOAD_PATH   +  userName + "/" + userName +"_old/" + sessionFileNames[i];
			}

		}
	}

	/// <summary>
	/// Uploads the current user's _modified.zip if it exists; otherwise it moves straight to the
	/// next folder, recursing until one has an archive or the list ends.
	/// </summary>
	public void UploadSession(){
		if(File.Exists(DOWNLOAD_PATH  + userName + "/" + userName +"_modified.zip")){


			StartCoroutine(uploadSession(userName , DOWNLOAD_PATH  + userName + "/" + userName +"_modified.zip"));

		}else{

			if(userIndex < userDirectoriesList.Count - 1){
				userIndex ++;
				setUserName(userDirectoriesList[userIndex].ToString().Trim());
				UploadSession();
			}

		}
		
	}

	/// <summary>
	/// Reads the whole archive into a form field named staticFile, waits a frame, then posts it
	/// through addSessionFile; if the file is gone, the form is posted without it.
	/// </summary>
	IEnumerator uploadSession (string userName , string filePath){
		
		WWWForm form = new WWWForm ();

		if(File.Exists(@filePath)){

			FileStream fileStream = new FileStream (@filePath, FileMode.Open, FileAccess.Read);
			
			BinaryReader binaryReader = new BinaryReader ((Stream)fileStream);
			
			form.AddBinaryData ("staticFile", binaryReader.ReadBytes ((int)binaryReader.BaseStream.Length), userName + ".zip");

			fileStream.Close();
		}

		// Yielding a plain object makes the coroutine resume on the next frame.
		yield return form;

		Debug.Log ("Session File to Upload reading Successfull");

		userSessionLog.Append ("Session File to Upload reading Successfull :: " + userName);

		StartCoroutine (addSessionFile (form));
	}

	/// <summary>
	/// A response counts as success only when its parsed status field equals "success"; a missing
	/// status gives false.
	/// </summary>
	private bool isSuccess(string status)
	{	
		JSONNode addJson = JSONResult.Parse(status);
		
		if (addJson == null ||  addJson["status"] == null)
		{
			return false;
		}
		
		return addJson["status"].Value.Equals("success");
	}
	
	/// <summary>
	/// Posts the form; after an HTTP error, a success or a non-success status alike, it moves to
	/// the next folder when one remains, so one failure does not stop the others.
	/// </summary>
	IEnumerator addSessionFile(WWWForm form){

		string url = "sessions.example/api/v1/" + GAME_CODE + "/users/add-static-session.json?username=" + userName  + "&manuallyModified=" + manuallyModifiedParam;

		WWW www = new WWW (url , form);
		
		yield return www;
		
		if (www.error != null)
		{
			userSessionLog.Append ("Error while uploading session :: " + userName + " Error : Description " + www.error);

			if(userIndex < userDirectoriesList.Count - 1){
				userSessionLog.Append ("------------ ::: "+ userName +"   ::: ------------");
				userIndex ++;
				setUserName(userDirectoriesList[userIndex].ToString().Trim());
				UploadSession(); 
			}

		}
		else
		{

			if (isSuccess(www.text))
			{	
				sessionUploadedSuccessfully ++;
                
                statusMessage = "Session Uploaded Successfully";
				Debug.Log (userName +"USER: session uploaded successfully");
				userSessionLog.Append (userName + "  User session Uploaded Successfully");


				if(userIndex < userDirectoriesList.Count - 1){
					userSessionLog.Append ("------------ ::: "+ userName +"   ::: ------------");
					userIndex ++;
					setUserName(userDirectoriesList[userIndex].ToString().Trim());
					UploadSession();

				}

				if(userSessionLog != null){
					userSessionLog.writeFile(USERSESSION_PATH + userName + ".txt");
				}
			}
			else
			{
				
				userSessionLog.Append ("Error Description : " + www.text + ": Error uploading session file : Status No Success --> " + userName);
				
				Debug.Log("USER: session not uploaded error 2" + www.text );

				if(userIndex < userDirectoriesList.Count - 1){
					userSessionLog.Append ("------------ ::: "+ userName +"   ::: ------------");
					userIndex ++;
					setUserName(userDirectoriesList[userIndex].ToString().Trim());
					UploadSession();
				}

				if(userSessionLog != null){
					userSessionLog.writeFile(USERSESSION_PATH + userName + ".txt");
				}
			}
		}
		
		www.Dispose();		
	}

	/// <summary>
	/// Compares every user folder in DOWNLOAD_PATH, including users whose downloads failed;
	/// getFileName turns each folder path into userName.
	/// </summary>
	public void compareForAllDownloadedSessions(){

		ArrayList userArrayList = new ArrayList();

		string[] directories = Directory.GetDirectories (DOWNLOAD_PATH);

		for (int i = 0; i < directories.Length; i++) {
			
			setUserName(getFileName(directories[i]));
			startComparingProcess ();
		}

		isUpgradationProcessComplete = true;

		if(userSessionLog != null){
			userSessionLog.writeFile(DOWNLOAD_PATH + "userSessionLog_complete.txt");
		}
	}

	/// <summary>
	/// Collects the folder names under DOWNLOAD_PATH and starts the upload chain at index 0.
	/// </summary>
	public void startUploadingSession(){
	

		sessionUploadedSuccessfully = 0;

		isUploadingStarted = true;

		Debug.Log (" ########### Uploading Process Started ####################   ");

		
		string[] directories = Directory.GetDirectories (DOWNLOAD_PATH);

		for (int i = 0; i < directories.Length; i++) {

			userDirectoriesList.Add(getFileName(directories[i]));
			
		}

		if(userDirectoriesList.Count > 0){
			userIndex = 0;
			setUserName(userDirectoriesList[userIndex].ToString().Trim());
			UploadSession();
		}else{
			Debug.Log ("No directory Found to Upload Sessions");
		}
	}

	/// <summary>
	/// With true, reads '#'-separated names from users.txt; with false, takes the typed name. Blank
	/// entries are dropped, and the first name starts the download chain.
	/// </summary>
	public void readAllUsers(bool isFromTextFile){

		isSingleUser = isFromTextFile;

		sessionsNeedToUpload = false;

		if(isFromTextFile){

			string[] users = new string[0];

			if(File.Exists(USERSLIST_PATH +  "users.txt")){
				
				#region user_Fetching

                users = File.ReadAllText(@USERSLIST_PATH +  "users.txt").Split('#');               
				#endregion
			}

			for (int i = 0; i < users.Length; i++) {
				if(!string.IsNullOrEmpty(users[i].Trim()) && users[i].Trim().Length > 0){
					usersList.Add(users[i].Trim());
				}
			}
		}else{
			isSingleUser = true;

			if(!string.IsNullOrEmpty(inputUserName.Trim()) && inputUserName.Trim().Length > 0){
				usersList.Add(inputUserName.Trim());
			}

		}

		if(usersList.Count > 0){
			debugAddUser = string.Empty;

			userIndex = 0;

			setUserName(usersList[userIndex].ToString().Trim());

			if(!string.IsNullOrEmpty(userName)){
				StartCoroutine(downloadOldSession());
			}
			
		}else{

			debugAddUser = "Please add User";

			Debug.Log (" Please add User ");


		}
	}

	/// <summary>
	/// Returns the text after the last '/'. Example: ".../Downloads/user42" gives "user42"; with no
	/// '/', LastIndexOf gives -1, so start is 0 and the whole string comes back.
	/// </summary>
	public string getFileName(string path){
		int start = path.LastIndexOf("/") + 1;
		int end = path.Length ;
		
		return path.Substring(start, end - start);
	}


	/// <summary>
	/// Saves the run's log, increments the persisted counter, and copies the log to a numbered
	/// file, so each run keeps its own copy.
	/// </summary>
	public void OnApplicationQuit(){

		if(userSessionLog != null){
			userSessionLog.writeFile(DOWNLOAD_PATH + "userSessionLog.txt");
			sessionFileCount ++;
			PlayerPrefs.SetInt("sessionFileCount",sessionFileCount);
		}

		if(File.Exists(DOWNLOAD_PATH + "userSessionLog.txt")){
			File.Copy(DOWNLOAD_PATH + "userSessionLog.txt", USERSESSION_PATH + "userSessionLog_"+sessionFileCount + ".txt");
		}
	}


	/// <summary>
	/// Draws the tool on each GUI pass: the name box, the Check Session button, status labels, and
	/// the Upload button once a session is zipped and before any upload has succeeded.
	/// </summary>
	void OnGUI(){


		int posX = 10;
		int posY = 110;
		int width = 200;
		int height = 50;
		int yMargin = 5;

		GUI.Label(new Rect(400,10,400,100),string.Empty + debugAddUser);




		// The typed name is limited to 64 characters.
		inputUserName = GUI.TextArea (new Rect(posX, posY, width*3, height), inputUserName, 64 );
		
		posY += height + yMargin;		
		
		if(GUI.Button(new Rect(posX, posY,width,height), "Check Session")){
			readAllUsers (false);
		}
		



		GUI.Label(new Rect(posX + width + yMargin,posY,width + 200,height), "For User : " + inputUserName);

        GUI.Label(new Rect(10, 10, 400, 100), string.Empty + statusMessage);


	
		
		posY += height + yMargin;
		

		if(sessionsNeedToUpload && sessionUploadedSuccessfully == 0 && GUI.Button (new Rect(posX , posY, width,height) , "Upload Session")){

			startUploadingSession();
		}



	}

	/// <summary>
	/// Writes each name in users_list_1.txt that is not in users_list_2.txt to pendingUsers.txt,
	/// one per line.
	/// </summary>
	void compareUserList(){

		StringBuilder builder = new StringBuilder ();

		string[] users_1 = new string[0];

		string[] users_2 = new string[0];

		ArrayList usersList1 = new ArrayList();
		ArrayList usersList2 = new ArrayList();

		if(File.Exists(USERSLIST_PATH +  "users_list_1.txt")){

			users_1 = File.ReadAllText(@USERSLIST_PATH +  "users_list_1.txt").Split('#');
			
		}

		for (int i = 0; i < users_1.Length; i++) {
			
			if(!string.IsNullOrEmpty(users_1[i].Trim()) && users_1[i].Trim().Length > 0){
				usersList1.Add(users_1[i].Trim());
			}
		}

		if(File.Exists(USERSLIST_PATH +  "users_list_2.txt")){

			users_2 = File.ReadAllText(@USERSLIST_PATH +  "users_list_2.txt").Split('#');
			
		}
		
		for (int i = 0; i < users_2.Length; i++) {
			
			if(!string.IsNullOrEmpty(users_2[i].Trim()) && users_2[i].Trim().Length > 0){
				usersList2.Add(users_2[i].Trim());
			}
		}


		ArrayList pendingUser = new ArrayList();


		Debug.Log("UserList 1 Counts : " + usersList1.Count);

		Debug.Log("UserList 2 Counts : " + usersList2.Count);


		for (int i = 0; i < usersList1.Count; i++) {
			string userName_list1 = usersList1[i].ToString();

		for (int j = 0; j < usersList2.Count; j++) {

				if(userName_list1.Equals(usersList2[j].ToString())){
				Debug.Log("Got THis User :: " + userName_list1);
					break;
			}else{

				// A name is pending only after the last entry of list 2 fails to match; with an
				// empty list 2 the inner loop never runs and nothing is written.
				if(j >= usersList2.Count - 1){
						
						pendingUser.Add(userName_list1);

						builder.Append(userName_list1);
						builder.AppendLine();

					}

			}

		}

		}

		File.WriteAllText(USERSLIST_PATH + "pendingUsers.txt" , builder.ToString());

	}

}
