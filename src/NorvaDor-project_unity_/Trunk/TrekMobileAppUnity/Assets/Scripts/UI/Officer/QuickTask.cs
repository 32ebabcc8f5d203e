using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Finds the ship's rooms by their codes for quick tasks and officer stories ("oc114-o1921" or "o1921"); and runs the
// quick tasks: a crew member whose idle time is up (EVENT_ADD_AVATAR_TO_QUICKTASK) says the next task of the quick-task
// group (oc122) in a speech bubble; a tap on the bubble sends it to the task's required room, where the task runs, and
// its reward comes at its end.
public class QuickTask : IEventListener
{
	public const string GROUP = "oc122";
	private static QuickTask m_instance;
	private List<QuickTasksInfo> m_pszTasks = new List<QuickTasksInfo>();
	private Dictionary<Timer, Avatar> m_hashRunning = new Dictionary<Timer, Avatar>();

	private QuickTask()
	{
		foreach (Hashtable entity in MainDriver.EntitiesOf(GROUP))
		{
			m_pszTasks.Add(new QuickTasksInfo(entity));
		}
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ADD_AVATAR_TO_QUICKTASK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REMOVE_AVATAR_FROM_QUICKTASK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_CREW_REACHED_DESTINATION, this);
	}

	public static QuickTask SharedInstance()
	{
		if (m_instance == null)
		{
			m_instance = new QuickTask();
		}
		return m_instance;
	}

	// How many crew members have that task now.
	private int AssignedCount(QuickTasksInfo task)
	{
		int count = 0;
		foreach (Avatar avatar in CharacterControl.SharedInstance().m_pszAvatarList)
		{
			if (avatar != null && avatar.GetQuickTask() == task)
			{
				count++;
			}
		}
		return count;
	}

	// The avatar's next task, in the group's order, that its level allows and that fewer than its maximum of crew
	// members have; once the avatar has said them all, they start again.
	private QuickTasksInfo NextTask(Avatar avatar)
	{
		for (int pass = 0; pass < 2; pass++)
		{
			foreach (QuickTasksInfo task in m_pszTasks)
			{
				if (task.level_id <= HUDdisplay.GetCurrentLevel() && !avatar.PrevSelectedQuickTaskList().Contains(task)
				    && AssignedCount(task) < task.maximumassigncount)
				{
					return task;
				}
			}
			avatar.PrevSelectedQuickTaskList().Clear();
		}
		return null;
	}

	private void ShowBubble(Avatar avatar)
	{
		if (avatar.GetQuickTask() != null || avatar.GetAvatarGameObject() == null)
		{
			return;
		}
		QuickTasksInfo task = NextTask(avatar);
		if (task == null)
		{
			return;
		}
		avatar.SetQuickTask(task);
		avatar.AddSelectedQuickTask(task);
		GameObject bubble = (GameObject)Object.Instantiate(Resources.Load("UI/Prefabs/Loader/QuickTaskNotification"));
		bubble.transform.parent = avatar.GetAvatarGameObject().transform;
		Vector3 avatarPos = avatar.GetAvatarGameObject().transform.position;
		bubble.transform.position = new Vector3(avatarPos.x, avatarPos.y + 40.0f, avatarPos.z);
		bubble.GetComponent<NotificationBehaviour>().Initialize(task);
		avatar.SetSpeechBubble(bubble);
	}

	private void RemoveBubble(Avatar avatar)
	{
		if (avatar.GetSpeechBubble() != null)
		{
			Object.Destroy(avatar.GetSpeechBubble());
			avatar.SetSpeechBubble(null);
		}
	}

	// A tap on the bubble: the crew member walks to the task's required room, else the room-unavailable popup says why not.
	private void StartTask(Avatar avatar)
	{
		QuickTasksInfo task = avatar.GetQuickTask();
		Tile room = GetRoom(task.requiredroom);
		if (room == null || room.getTileState() == Tile.ETileState.Constructing || room.getTileState() == Tile.ETileState.Moving)
		{
			Hashtable roomData = HashTableRetrieval.GetHashTableFromStringCode(task.requiredroom);
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchQuickTaskRoomUnavailablePopup(roomData != null ? roomData["label"].ToString() : task.requiredroom);
			return;
		}
		RemoveBubble(avatar);
		avatar.SetQuickTaskTile(room);
		avatar.SetAvatarQuickTaskState(EAvatarMoveState.MOVING_TO_TASK);
		CharacterControl.SharedInstance().AssignAvatarToQuickTask(avatar);
		if (avatar.GetCurrentOccupiedTile() == room)
		{
			DoTask(avatar);
		}
		else
		{
			avatar.SetTargetTile(room);
		}
	}

	// In the task's room: the task's timer runs with its loader ring over the crew member.
	private void DoTask(Avatar avatar)
	{
		QuickTasksInfo task = avatar.GetQuickTask();
		avatar.SetAvatarQuickTaskState(EAvatarMoveState.DOING_TASK);
		Timer timer = TimerController.SharedInstance().AddTimer(task.cost.time, Const.NOTIFICATION_TYPE.NONE, null);
		avatar.SetQuickTaskRingTimer(timer);
		m_hashRunning[timer] = avatar;
		GameObject loader = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Loader/QuickTaskLoader");
		loader.name = "QuickTaskLoader";
		loader.transform.parent = avatar.GetAvatarGameObject().transform;
		avatar.SetLoaderRing(loader);
	}

	// The task's end: its reward is credited and the crew member is free again.
	private void CompleteTask(Avatar avatar)
	{
		Cost reward = avatar.GetQuickTask().reward;
		HUDdisplay.ChangeCostValues(true, reward.command, reward.research, reward.power, 0);
		if (avatar.GetLoaderRing() != null)
		{
			Object.Destroy(avatar.GetLoaderRing());
			avatar.SetLoaderRing(null);
		}
		avatar.SetAvatarQuickTaskState(EAvatarMoveState.TASK_COMPLETED);
		avatar.SetQuickTask(null);
		avatar.SetQuickTaskTile(null);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_UNASSIGNED, avatar);
		if (avatar.GetCurrentOccupiedTile() != avatar.GetOriginTile())
		{
			avatar.SetAvatarQuickTaskState(EAvatarMoveState.RETURNING);
			avatar.SetTargetTile(avatar.GetOriginTile());
		}
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
			case EventId.EVENT_ADD_AVATAR_TO_QUICKTASK:
				ShowBubble((Avatar)data);
				break;
			case EventId.EVENT_REMOVE_AVATAR_FROM_QUICKTASK:
				Avatar leaving = (Avatar)data;
				if (leaving.GetSpeechBubble() != null)
				{
					RemoveBubble(leaving);
					leaving.SetQuickTask(null);
				}
				break;
			case EventId.EVENT_FIRST:
				if (PopUp.g_PopupExists)
				{
					break;
				}
				RaycastHit hit;
				Vector3 ray = UIController.camera_main.ScreenToWorldPoint((Vector2)data);
				ray.z -= 0.5f;
				if (Physics.Raycast(ray, Vector3.forward, out hit))
				{
					foreach (Avatar avatar in CharacterControl.SharedInstance().m_pszAvatarList.ToArray())
					{
						if (avatar != null && avatar.GetSpeechBubble() != null && hit.collider == avatar.GetSpeechBubble().collider)
						{
							StartTask(avatar);
							break;
						}
					}
				}
				break;
			case EventId.EVENT_CREW_REACHED_DESTINATION:
				foreach (Avatar avatar in CharacterControl.SharedInstance().m_pszAvatarList.ToArray())
				{
					if (avatar != null && avatar.GetAvatarQuickTaskState() == EAvatarMoveState.MOVING_TO_TASK
					    && avatar.GetQuickTaskTile() == data as Tile && avatar.GetCurrentOccupiedTile() == avatar.GetQuickTaskTile())
					{
						DoTask(avatar);
					}
				}
				break;
			case EventId.EVENT_TIMER_DESTROYED:
				Timer done = data as Timer;
				if (done != null && m_hashRunning.ContainsKey(done))
				{
					Avatar avatar = m_hashRunning[done];
					m_hashRunning.Remove(done);
					CompleteTask(avatar);
				}
				break;
		}
	}
	private static string RoomCodeOf(string code)
	{
		if (string.IsNullOrEmpty(code))
		{
			return string.Empty;
		}
		code = code.Trim();
		int cut = code.LastIndexOf('-');
		return cut >= 0 ? code.Substring(cut + 1) : code;
	}

	// Every tile that holds a room of that code.
	public static List<Tile> GetRoomsofRespectiveCode(string code)
	{
		string roomCode = RoomCodeOf(code);
		List<Tile> rooms = new List<Tile>();
		foreach (Tile tile in Map.m_pszTileArray)
		{
			if (tile != null && Map.GetRoomCodefromOTFrameName(tile) == roomCode)
			{
				rooms.Add(tile);
			}
		}
		return rooms;
	}

	// A room of that code, a finished one if there is one; null when the ship has none.
	public static Tile GetRoom(string code)
	{
		List<Tile> rooms = GetRoomsofRespectiveCode(code);
		foreach (Tile tile in rooms)
		{
			if (tile.getTileState() != Tile.ETileState.Constructing && tile.getTileState() != Tile.ETileState.Moving)
			{
				return tile;
			}
		}
		return rooms.Count > 0 ? rooms[0] : null;
	}
}
