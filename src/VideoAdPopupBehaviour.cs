/*
 * Initialize must be called once the popup exists. It marks a popup as open, fills the labels from
 * the video status and routes the device back button to OnReject. Both OnAccept and OnReject close
 * the popup first: this clears the popup flag, clears UIController's delegates and destroys the
 * object. Each then raises its own event, carrying the status.
 */
using UnityEngine;
using System.Collections.Generic;

public class VideoAdPopupBehaviour : MonoBehaviour
{
	EVidStatus m_eVidStatus = EVidStatus.None;
	Cost m_CurRewardData;
	Cost m_NextRewardData;

	public void Initialize(EVidStatus vidStatus, Cost curReward, Cost nextReward)
	{
		m_eVidStatus = vidStatus;
		m_CurRewardData = curReward;
		m_NextRewardData = nextReward;
		PopUp.g_PopupExists = true;

		SetLabel("lbl_Title", GetTitle());
		SetLabel("lbl_Message", GetMessage());
		// Reward amounts show only when a reward can be claimed or earned by a video. For the
		// other statuses both labels are blank.
		bool rewarded = vidStatus == EVidStatus.PremiumUser_ShowClaim || vidStatus == EVidStatus.FreeUser_PlayVideo;
		SetLabel("lbl_CurrentReward", rewarded ? RewardText(m_CurRewardData) : string.Empty);
		SetLabel("lbl_NextReward", rewarded ? RewardText(m_NextRewardData) : string.Empty);

		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(new EventDelegate(this, "OnReject"));
	}

	string GetTitle()
	{
		switch (m_eVidStatus)
		{
			case EVidStatus.PremiumUser_ShowClaim:
			case EVidStatus.PremiumUser_PlayVideoOnceInLifeTime:
				return "CLAIM REWARD";
			case EVidStatus.VideoLimitCrossed:
				return "COME BACK LATER";
			case EVidStatus.FreeUser_VideoNotAvailable:
				return "NO VIDEO";
			default:
				return "WATCH A VIDEO";
		}
	}

	string GetMessage()
	{
		switch (m_eVidStatus)
		{
			case EVidStatus.PremiumUser_ShowClaim:
				return "Claim your reward for today.";
			case EVidStatus.PremiumUser_PlayVideoOnceInLifeTime:
				return "Watch a video once to unlock your daily reward.";
			case EVidStatus.VideoLimitCrossed:
				return "You have watched all the videos for today.";
			case EVidStatus.FreeUser_VideoNotAvailable:
				return "No video is available right now. Please try again later.";
			default:
				return "Watch a video and earn a reward.";
		}
	}

	static string RewardText(Cost reward)
	{
		List<string> parts = new List<string>();
		if (reward.command > 0) parts.Add(reward.command + " Command");
		if (reward.research > 0) parts.Add(reward.research + " Research");
		if (reward.power > 0) parts.Add(reward.power + " Power");
		// The badges field is shown to the player as Dilithium.
		if (reward.badges > 0) parts.Add(reward.badges + " Dilithium");
		if (reward.points > 0) parts.Add(reward.points + " XP");
		// For command 50 and points 10 this gives "50 Command, 10 XP". If no field is above zero,
		// the text is empty.
		return string.Join(", ", parts.ToArray());
	}

	void SetLabel(string path, string text)
	{
		// A missing child or label is skipped silently, so a layout without one of the labels
		// still opens.
		Transform child = transform.FindChild(path);
		if (child == null)
			return;
		UILabel label = child.GetComponent<UILabel>();
		if (label != null)
			label.text = text;
	}

	public void OnAccept()
	{
		// Closing first means listeners of the event run with g_PopupExists already false.
		Close();
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIDEO_STATUS_POPUP_ACCEPTED, m_eVidStatus);
	}

	public void OnReject()
	{
		Close();
		// Only the reject path turns the HUD colliders back on.
		UIController.GetSharedInstance().SetHudColliders(true);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIDEO_STATUS_POPUP_REJECTED, m_eVidStatus);
	}

	void Close()
	{
		PopUp.g_PopupExists = false;
		UIController.GetSharedInstance().ClearAlldelegates();
		Destroy(gameObject);
	}
}
