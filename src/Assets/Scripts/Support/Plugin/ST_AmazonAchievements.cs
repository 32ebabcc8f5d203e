/*
 * Its Start destroys the game object it sits on, so the other members can run only before that
 * happens. The remaining handlers just log Amazon leaderboard and achievement results, and nothing
 * here subscribes them to any event.
 */
using UnityEngine;

public class ST_AmazonAchievements : MonoBehaviour {
	public static string LEADERBOARD_PVP_ID		= "YOUR_LEADERBOARD_ID";
	
	void Start()
	{
		// Unity destroys the object at the end of the current frame, along with every component on
		// it.
		Destroy(this.gameObject);
	}
	
	void OnLevelWasLoaded(int levelID)
	{
		if(MainDriver.GetSharedInstance().m_ptrISceneController.m_currentSceneID == SceneID.SCENE_GAME)
		{
			
		}
	}

	private void submitScoreSucceeded(string leaderboardId)
	{
		Debug.Log("Score submitted successfully");
	}

	private void submitScoreFailed(string leaderboardId, string error)
	{
		Debug.Log("Submit score failed :" + error);
	}
	
	private void serviceNotReadyHandler(string error)
	{
		Debug.Log("AMAZON Service is not ready :: error :: " + error);
	}

	private void serviceReadyHandler()
	{
		Debug.Log("AMAZON Service is ready");
	}
	
	private void updateAchievementSucceeded(string achievementId)
	{
		Debug.Log("AMAZON Achievement is successfully updated : " + achievementId);
	}

	private void updateAchievementFailed(string achievementId, string error)
	{
		Debug.Log("AMAZON Achievement is not updated : " + achievementId);
	}
	
}
