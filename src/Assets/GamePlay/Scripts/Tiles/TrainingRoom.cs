/*
 * Makes a room that trains officers. From construction until Destroy it listens for the
 * train-officer click. When that click is for its own tile, the room starts a timer for the time
 * the training has left, charges the player unless the training is being restored, and moves the
 * officer into the tile. It then records the training on the map and saves it on the officer's
 * record, which a later load uses to resume the training.
 */
using UnityEngine;
using System.Collections;

// A TrainingRoom: the room kind that Tile.GenerateRoom makes for Tile.ERoomType.TrainingRoom, a VIPRoom built from its TrainingRoomInfo.
// The Starfleet Academy trains an officer: the train event (EVENT_TRAINOFFICER_CLICK) for its tile starts the training's timer.
public class TrainingRoom : VIPRoom, IEventListener
{
    public TrainingRoomInfo 	m_ptrITrainingRoomInfo;

    public TrainingRoom (Tile tile, string id) : base(tile, id)
    {
        m_ptrITrainingRoomInfo = UIController.GetSharedInstance().GetBaseRoom(id) as TrainingRoomInfo;
        Init(m_ptrITrainingRoomInfo, m_ptrITrainingRoomInfo.hotspots, id);
        // Every TrainingRoom registers for this event, so Destroy must remove it. Otherwise a
        // removed room would still react to clicks.
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TRAINOFFICER_CLICK, this);
    }

    public override void Destroy ()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TRAINOFFICER_CLICK, this);
        base.Destroy();
    }

    /// <summary>
    /// The class lists IEventListener itself, so interface calls map to this method rather than the
    /// hidden base one. Any other event is passed on to the base handler.
    /// </summary>
    public new void Event_Handler_Callback(EventId type, object data)
    {
        if (type == EventId.EVENT_TRAINOFFICER_CLICK)
        {
            Hashtable values = data as Hashtable;
            // All training rooms receive the same click, and only the room whose tile is named in
            // the data acts.
            if (values != null && values["tile"] as Tile == m_ptrITile)
            {
                StartTraining(values);
            }
            return;
        }
        base.Event_Handler_Callback(type, data);
    }

    // The officer goes into the room for the training's time, counted from its start (a training restored on loading
    // goes on from its saved start); a new training is paid at the player's level and written to the officer's record.
    void StartTraining(Hashtable values)
    {
        string officerId = values["OfficerId"].ToString();
        string trainingId = values["TrainingId"].ToString();
        // If isLoading is missing or is not a bool, it counts as a new training.
        bool isLoading = values["isLoading"] is bool && (bool)values["isLoading"];
        OfficerTrainingInfo training = UIController.GetSharedInstance().GetOfficerTrainingInfo(trainingId);
        // An unknown training code stops here, before any cost, timer or officer change.
        if (training.code == null)
        {
            return;
        }
        int startTime = int.Parse(values["TrainingStartTime"].ToString());
        // For example, a training time of 3600 that started 600 timestamp units ago leaves 3000.
        float remaining = float.Parse(training.trainingtime) - (TimerController.SharedInstance().GetTimeStamp() - startTime);

        Avatar officer = Avatar.GetAvatarByOfficerCode(officerId);
        if (officer == null)
        {
            // If the officer has no avatar yet, one is created and added to both lists, and the
            // Contains checks keep out duplicates.
            officer = CharacterControl.SharedInstance().InitAvatar("oc110-" + officerId);
            if (!CharacterControl.SharedInstance().m_pszOfficerAvatarList.Contains(officer))
            {
                CharacterControl.SharedInstance().m_pszOfficerAvatarList.Add(officer);
            }
            if (!CharacterControl.SharedInstance().m_pszAvatarList.Contains(officer))
            {
                CharacterControl.SharedInstance().m_pszAvatarList.Add(officer);
            }
        }
        // Restored trainings are not charged again.
        if (!isLoading)
        {
            Cost cost = RoomCostHelper.GetSharedInstance().GetTrainingInfoCost(trainingId, HUDdisplay.GetCurrentLevel()).cost;
            HUDdisplay.ChangeCostValues(false, cost.command, cost.research, cost.power, cost.badges, 0, cost.fleetBadges);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCORE_UPDATE, m_ptrITile);
        }

        // Time that has already run out is clamped, so 3600 with 4000 elapsed gives a zero timer
        // instead of a negative one.
        m_tileTimer = TimerController.SharedInstance().AddTimer(Mathf.Max(remaining, 0f), Const.NOTIFICATION_TYPE.NONE, m_ptrITile);
        Training();
        m_ptrITile.setAssignedCrew(officer);
        officer.GetAvatarGameObject().SetActive(false);
        m_ptrITile.setTileState(Tile.ETileState.UnderTraining);
        Map.GetSharedInstance().AddAvatarTrainingInfo(officerId, m_ptrITile);
        Map.GetSharedInstance().GetAvatarTrainingInfo(officerId)["TrainingId"] = trainingId;

        OfficerInfo info = officer.GetOfficerInfo();
        info.currentProcessType = (int)EPROCESSTYPE.kStarFleetAcademy;
        // The original start time is saved, not the time left, so a reload recomputes what
        // remains.
        info.currentProcessTime = startTime.ToString();
        info.trainingCode = trainingId;
        info.OfficerLocatonPointKey = GridInfo.GetGridInfoFromTile(m_ptrITile).code;
        SessionManager.SharedInstance().SaveOfficerDetails(officer);
    }
}
