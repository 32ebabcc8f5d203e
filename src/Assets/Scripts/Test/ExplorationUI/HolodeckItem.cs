/*
 * Builds one row of the holodeck mission list. The constructor instantiates the HolodeckItem
 * prefab under the parent's CenterPanel/ScrollViewForItems child, places it, tags it and writes
 * its index. It then matches the task's exact runtime type against three task classes. For a match
 * it passes that task's quadrant label, kind, label, four costs and quadrant code to ParseData.
 * ParseData fills the labels and the planet sprite, then compares each cost with the player's
 * HUDdisplay total and starts a blink on each cost the player cannot meet.
 */
using UnityEngine;
using System;


public class HolodeckItem 
{
	/// <summary>
	/// Holodeck item.
	/// </summary>
	
	private  GameObject missionItem;
	private  GameObject m_ptrdraggable;
	
	public HolodeckItem( GameObject objparent,Vector3 pos,BaseTasks taskInfo, int index)
	{
		m_ptrdraggable = objparent.transform.FindChild ("CenterPanel/ScrollViewForItems").gameObject;
		missionItem= UnityEngine.Object.Instantiate(Resources.Load ("UI/Prefabs/HolodeckItem")) as GameObject;
		missionItem.transform.parent = m_ptrdraggable.transform;
		missionItem.transform.localPosition = pos;
		missionItem.transform.localScale = Vector3.one;
		
		if(ScreenResolution.g_bIsiPadResolution)
		{
			// On iPad resolution the row height is scaled to 0.8, matching the fleet rows.
			missionItem.transform.localScale = new Vector3(1f, 0.8f, 1f);
		}
		
		missionItem.transform.FindChild ("Index").GetComponent<UILabel>().text = index.ToString();
		missionItem.transform.tag = "HolodeckItem";
		
		// GetType() == typeof matches exact types only, so an instance of a subclass takes none of
		// the branches. That row then keeps only its index and tag.
		if(taskInfo.GetType() == typeof(EpisodesInfo))
		{
			EpisodesInfo episode = taskInfo as EpisodesInfo;
			// The costs go in power, badges, research, command order, into the costR, costP, costB
			// and costY slots.
			ParseData(episode.quadrantLabel, "EPISODE", episode.label, episode.cost.power.ToString(), episode.cost.badges.ToString(), episode.cost.research.ToString(), episode.cost.command.ToString(), episode.quadrantCode);
		}
		else if(taskInfo.GetType() == typeof(RedAlertInfo))
		{
			RedAlertInfo redAlert = taskInfo as RedAlertInfo;
			ParseData(redAlert.quadrantLabel, "RED ALERT", redAlert.label, redAlert.cost.power.ToString(), redAlert.cost.badges.ToString(), redAlert.cost.research.ToString(), redAlert.cost.command.ToString(), redAlert.quadrantCode);
		}
		else if(taskInfo.GetType() == typeof(AwayMissionInfo))
		{
			AwayMissionInfo awayMission = taskInfo as AwayMissionInfo;
			ParseData(awayMission.quadrantLabel, "AWAY MISSION", awayMission.label, awayMission.cost.power.ToString(), awayMission.cost.badges.ToString(), awayMission.cost.research.ToString(), awayMission.cost.command.ToString(), awayMission.quadrantCode);
		}
	}
	
	/// <summary>
	/// The cost arguments are the ToString() output of integer fields, so the int.Parse calls below
	/// read them back as numbers.
	/// </summary>
	void ParseData(string _TextOne, string _TextTwo, string _TextThree, string _costR, string _costP, string _costB, string _costY, string code)
	{
		missionItem.transform.FindChild ("mainboxone/TextOne").GetComponent<UILabel>().text = _TextOne;
		missionItem.transform.FindChild ("mainboxone/TextTwo").GetComponent<UILabel>().text = _TextTwo;
		missionItem.transform.FindChild ("mainboxone/TextThree").GetComponent<UILabel>().text = _TextThree;
		missionItem.transform.FindChild ("costR/cost").GetComponent<UILabel>().text = _costR;
		missionItem.transform.FindChild ("costP/cost").GetComponent<UILabel>().text = _costP;
		missionItem.transform.FindChild ("costB/cost").GetComponent<UILabel>().text = _costB;
		missionItem.transform.FindChild ("costY/cost").GetComponent<UILabel>().text = _costY;
		
		// The small planet atlas is loaded before m_PlanetsSmallAtlas is read on the next lines.
		ExplorationControl.SharedInstance().LoadSmallPlanetAtlas();
		UISprite planetSprite = missionItem.transform.FindChild ("leftboxone/Planet").GetComponent<UISprite>();
		planetSprite.atlas = ExplorationControl.SharedInstance().m_PlanetsSmallAtlas;
		// The sprite name is the quadrant code plus "_3", so code "Q1" selects "Q1_3", shown at a
		// fixed 90 by 90.
		planetSprite.spriteName = code + "_3";
		planetSprite.height = 90;
		planetSprite.width = 90;
		
		// The checks pair costY with g_iCommand, costB with g_iResearch, costR with g_iPower and
		// costP with g_iDilithium. For example, with g_iCommand 40 and a command cost of "50", 40
		// < 50, so the costY label blinks.
		if(HUDdisplay.g_iCommand < int.Parse(_costY))
		{
			Transform costYParent = missionItem.transform.FindChild ("costY");
			UILabel costYLabel = costYParent.FindChild ("cost").gameObject.GetComponent<UILabel>();
			// TextBlink is one shared instance, so each blink sets its parent object right before
			// playing it on that label.
			TextBlink.getSharedInstance().setParentObject(costYParent);
			TextBlink.getSharedInstance().playBlinkAnimationWithFontSize(30, _costY, costYLabel);
		}
		
		if(HUDdisplay.g_iResearch < int.Parse(_costB))
		{
			Transform costBParent = missionItem.transform.FindChild ("costB");
			UILabel costBLabel = costBParent.FindChild ("cost").gameObject.GetComponent<UILabel>();
			TextBlink.getSharedInstance().setParentObject(costBParent);
			TextBlink.getSharedInstance().playBlinkAnimationWithFontSize(30, _costB, costBLabel);
		}
		
		if(HUDdisplay.g_iPower < int.Parse(_costR))
		{
			Transform costRParent = missionItem.transform.FindChild ("costR");
			UILabel costRLabel = costRParent.FindChild ("cost").gameObject.GetComponent<UILabel>();
			TextBlink.getSharedInstance().setParentObject(costRParent);
			TextBlink.getSharedInstance().playBlinkAnimationWithFontSize(30, _costR, costRLabel);
		}
		
		if(HUDdisplay.g_iDilithium < int.Parse(_costP))
		{
			Transform costPParent = missionItem.transform.FindChild ("costP");
			UILabel costPLabel = costPParent.FindChild ("cost").gameObject.GetComponent<UILabel>();
			TextBlink.getSharedInstance().setParentObject(costPParent);
			TextBlink.getSharedInstance().playBlinkAnimationWithFontSize(30, _costP, costPLabel);
		}
	}
}
