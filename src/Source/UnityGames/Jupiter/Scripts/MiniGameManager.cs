/*
 * Runs the mini-game as a plain object driven from outside. The constructor fixes the camera,
 * creates the star, reward, laser, score and spaceship managers, starts a repeating timer and
 * registers for events. The owner then calls Update each frame and Destroy once at the end. The
 * shared AsteroidManager starts only when the asteroid-generation event arrives. Destroy logs
 * analytics, tears down the managers, unregisters events, moves the camera back and checks
 * achievements over the following frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiniGameManager : IEventListener
{
	private AsteroidManager m_asteroidManager;
	private StarManager m_ptrStarManager;
	private RewardManager m_ptrIRewardManager;
	private LaserManager m_ptrILaserManager;
	private ScoreManager m_ptrIScoreManager;
	private SpaceShipManager m_ptrISpaceShipManager;
	/// <summary>
	/// This is set true each time LithiumGenerateTime expires. In this class only the constructor
	/// sets it back to false.
	/// </summary>
	public static bool CanGenerateLithium = false;
	// Timer for generating Lithium
	public Timer LithiumGenerateTime;
	/// <summary>
	/// This is the TimerController timestamp taken at construction. Destroy subtracts it from the
	/// current timestamp to get the duration sent to analytics.
	/// </summary>
	int m_StartTime;
	private int OldCulling;
	private static bool m_IsMiniGameActive = false;
	// Constructor
	public MiniGameManager()
	{
		Camera.main.transform.position = new Vector3(0, 0, -1000f);
		m_ptrStarManager = new StarManager();
		m_ptrIRewardManager = new RewardManager();
		m_ptrILaserManager = new LaserManager();
		m_ptrIScoreManager = new ScoreManager();
		m_ptrISpaceShipManager = new SpaceShipManager();
		m_StartTime = TimerController.SharedInstance().GetTimeStamp();
		// This timer is replaced in Event_Handler_Callback whenever it is destroyed, which makes
		// it a repeating 100-unit cycle.
		LithiumGenerateTime = TimerController.SharedInstance().AddTimer(100f, Const.NOTIFICATION_TYPE.NONE, null);
		CanGenerateLithium = false;
		Init();
		m_IsMiniGameActive = true;
		RegisterEvents();
		// Multi-touch tracking in InputManager is on only while the mini-game exists, and Destroy
		// turns it off.
		InputManager.m_IsMultiTouchEnabled = true;
	}

	void Init()
	{
		Const.g_ptrSpaceShipTrigger = Utility.instantiateGameObjectFormBundle(null, "MiniGame/Prefabs/SpaceShip/SpaceShipTrigger");
		SetScreenPosition();
	}

	void SetScreenPosition()
	{
		Const.g_v3OutOfScreenRight = CurrentObject.GetWorldPosForScreenPoint( new Vector3( Camera.main.pixelWidth, 0.0f, 0.0f ) );
		Const.g_v3OutOfScreenLeft  = CurrentObject.GetWorldPosForScreenPoint( new Vector3( 0.0f, 0.0f, 0.0f ) );
		Const.g_v3OutOfScreenUp    = CurrentObject.GetWorldPosForScreenPoint( new Vector3( 0, Camera.main.pixelHeight, 0.0f ) );
		Const.g_v3OutOfScreenDown  = CurrentObject.GetWorldPosForScreenPoint( new Vector3( 0.0f, 0.0f, 0.0f ) );
	}

	public void Destroy()
	{
		Object.Destroy(Const.g_ptrSpaceShipTrigger);
		InputManager.m_IsMultiTouchEnabled = false;
		int endTime = TimerController.SharedInstance().GetTimeStamp() - m_StartTime;
		
		Hashtable hashtableOptionalParameters = new Hashtable();
		hashtableOptionalParameters.Add("Start time", m_StartTime.ToString());
		hashtableOptionalParameters.Add("Duration", endTime.ToString());
		hashtableOptionalParameters.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Mini Game", hashtableOptionalParameters);
		if (m_asteroidManager != null){
			m_asteroidManager.Destroy();
			m_asteroidManager = null;
		}
		// The shared asteroid manager is initialized only by the asteroid-generation event, so it
		// may never have started. This check avoids destroying it in that case.
		if (AsteroidManager.SharedInstance().IsInitialized()) {
			AsteroidManager.SharedInstance().Destroy();
		}
		m_ptrStarManager.Destroy();
		m_ptrStarManager = null;
		m_ptrIRewardManager.Destroy();
		m_ptrIRewardManager = null;
		m_ptrILaserManager.Destroy();
		m_ptrILaserManager = null;
		m_ptrIScoreManager.Destroy();
		m_ptrIScoreManager = null;
		m_ptrISpaceShipManager.Destroy();
		m_ptrISpaceShipManager = null;
		m_IsMiniGameActive = false;
		UnRegisterEvents();
		// Camera.main is null when no main camera is present, so the camera is moved back only if
		// one exists.
		if (Camera.main != null) {
			Camera.main.transform.position = new Vector3(-1400f, 325f, -1000f);
		}
		// MiniGameManager is not a MonoBehaviour and cannot start coroutines itself, so it uses
		// MainDriver's.
		MainDriver.GetSharedInstance().StartExternalCoroutine(CheckAchievements());
	}

	public IEnumerator CheckAchievements()
	{
		AchievementManager.GetSharedInstance().CheckAchievements (Achievements.ACHIEVEMENT_TYPE.MINIGAME, Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT, Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMMAND);
		// Each yield waits one frame, which spreads the four achievement checks over four frames.
		yield return null;
		AchievementManager.GetSharedInstance().CheckAchievements (Achievements.ACHIEVEMENT_TYPE.MINIGAME, Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT, Achievements.ACHIEVEMENT_CURRENCY_TYPE.RESEARCH);
		yield return null;
		AchievementManager.GetSharedInstance().CheckAchievements (Achievements.ACHIEVEMENT_TYPE.MINIGAME, Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT, Achievements.ACHIEVEMENT_CURRENCY_TYPE.POWER);
		yield return null;
		AchievementManager.GetSharedInstance().CheckAchievements (Achievements.ACHIEVEMENT_TYPE.MINIGAME, Achievements.ACHIEVEMENT_SUB_TYPE.DESTROY, Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN);
		yield return null;
	}

	// Update
	public void Update()
	{
		// The camera is re-pinned every frame so the mini-game view stays fixed whatever else
		// moves it.
		Camera.main.transform.position = new Vector3(0, 0, -1000f);
		m_ptrStarManager.Update();
		if(AsteroidManager.SharedInstance().IsInitialized()){
		AsteroidManager.SharedInstance().Update();
		}
		m_ptrILaserManager.Update();
		m_ptrIScoreManager.Update();
		m_ptrISpaceShipManager.Update();
	}

	public static bool IsRunning()
	{
		return m_IsMiniGameActive;
	}

	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MINIGAME_START_ASTEROID_GENERATION, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MINIGAME_START_ASTEROID_GENERATION, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		switch(type)
		{
		case EventId.EVENT_TIMER_DESTROYED:
		{
			// The data is cast to Timer, so this event must carry a Timer. Only the current
			// lithium timer counts, and other timers are ignored. Each expiry sets the flag and
			// starts the next timer, which keeps the cycle going.
			if(LithiumGenerateTime != null && (Timer)data == LithiumGenerateTime)
			{
				CanGenerateLithium = true;
				LithiumGenerateTime = TimerController.SharedInstance().AddTimer(100f, Const.NOTIFICATION_TYPE.NONE, null);
			}
			break;
		}
		case EventId.EVENT_MINIGAME_START_ASTEROID_GENERATION:
		{
			AsteroidManager.SharedInstance().Init();
			break;
		}
		default:
		
			break;
		}
	}
}
