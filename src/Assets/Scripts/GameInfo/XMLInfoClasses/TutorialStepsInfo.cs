/*
 * Parses tutorial step definitions from loaded hashtables. TutorialStepsSet walks its Steps list
 * and builds one TutorialStepInfo per index, and each of those re-reads Steps from the same set
 * table and takes the entry at its index. ChallengeTutorialStepsInfo instead parses a single step
 * table directly. Positions arrive as "{x,y}" text and become Vector3 values with z set to 0, and
 * Vector3.zero is used when an optional position key is absent. Required keys throw when missing
 * or non-numeric.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct TutorialStepInfo
{
	// It keeps the popup description Text
	public string popupDescription;
	
	// It keeps the Popup Action Type Text
	public string popupActionDescription;
	
	// It keeps the Arrow Direction of this particular Step
	public int arrowDirection;
	
	// It keeps the Popup Style of this Step
	public int popupStyle;
	
	// It keeps the Popup Direction of this Step
	public int popupDirection;
	
	// It keeps the Popup Position of this Step
	public int popupPosition;
	
	// It keeps the Arrow Position of this Step
	public Vector3 arrowPosition;
	
	public int screenType;
	public int buttonTag;
	
	// The Code of the Object that is triggered for this particular step.
	public string objectCode;
	
	// The Type of the Object that is triggered for this particular step.
	public int objectType;
	
	public string hintText;
	
	//Popup Position Adjustment....
	public Vector3 popupDescriptionPosition;
	public Vector3 popupActionTextPosition;
	public Vector3 layerPosition;
	public Vector3 arrowPositionRectinaIpad;
	public string triggerObjectName;
	
	/// <summary>
	/// loadData is the whole set table, and index must lie within its Steps list. The parameter is
	/// then replaced by that step's own table, so every later key is read from the step.
	/// </summary>
	public TutorialStepInfo(Hashtable loadData,int index)
	{
		ArrayList templist = loadData["Steps"] as ArrayList;
		
		loadData = templist[index] as Hashtable;
		// Absent optional text gets different defaults. popupDescription and triggerObjectName
		// become empty strings, while popupActionDescription becomes null, so callers must check
		// each one differently.
		if(loadData.ContainsKey("PopupDescription"))
		{
			popupDescription = loadData["PopupDescription"].ToString();
		}
		else
		{
			popupDescription = string.Empty;
		}
		if(loadData.ContainsKey("PopupActionType"))
		{
			popupActionDescription = loadData["PopupActionType"].ToString();
		}
		else
		{
			popupActionDescription =null;
		}
		// Arrow direction, popup style, popup direction and popup position are required integers.
		// A missing key throws on ToString, and non-numeric text throws in int.Parse.
		arrowDirection 	= 	int.Parse(loadData["ArrowDirection"].ToString());
		popupStyle 		= 	int.Parse(loadData["PopupStyle"].ToString());
		popupDirection 	= 	int.Parse(loadData["PopupDirection"].ToString());
		popupPosition 	= 	int.Parse(loadData["PopupPosition"].ToString());
		// Have to convert to the Vector3
		string str 		= 	loadData["ArrowPosition"].ToString().Trim(new[] { '{', '}' });
		// Trim removes braces at both ends, so "{12.5,-3}" splits into "12.5" and "-3" and gives
		// (12.5,-3,0). Text with no comma makes the [1] index throw.
		float x 		= 	float.Parse(str.Split(new[] { ',' })[0]);
		float y 		= 	float.Parse(str.Split(new[] { ',' })[1]);
		arrowPosition 	= 	new Vector3(x,y,0);
		objectCode		= 	loadData["ObjectCode"].ToString();
		objectType 		= 	int.Parse(loadData["ObjectType"].ToString());
		screenType 		= 	int.Parse(loadData["ScreenType"].ToString());
		hintText 		= 	loadData["HintText"].ToString();
		buttonTag		= 	int.Parse(loadData["ButtonTag"].ToString());
		if(loadData.ContainsKey("triggerObjectName"))
		{
			triggerObjectName = loadData["triggerObjectName"].ToString();
		}
		else
		{
			triggerObjectName = string.Empty;
		}
		
		// The position blocks below are independent: each optional key is parsed only when
		// present. A step with only layerPosition therefore keeps the other optional vectors at
		// (0,0,0).
		if(loadData.ContainsKey("PopupDescriptionPosition"))
		{
			string str4 			= 	loadData["PopupDescriptionPosition"].ToString().Trim(new[] { '{', '}' });
			float x4 				= 	float.Parse(str4.Split(new[] { ',' })[0]);
			float y4 				= 	float.Parse(str4.Split(new[] { ',' })[1]);
			popupDescriptionPosition = 	new Vector3(x4,y4,0f);
		}
		else
		{
			popupDescriptionPosition = Vector3.zero;
		}
		
		if(loadData.ContainsKey("PopupActionTextPosition"))
		{
			string str5 			= 	loadData["PopupActionTextPosition"].ToString().Trim(new[] { '{', '}' });
			float x5 				= 	float.Parse(str5.Split(new[] { ',' })[0]);
			float y5 				= 	float.Parse(str5.Split(new[] { ',' })[1]);
			popupActionTextPosition = 	new Vector3(x5,y5,0f);
		}
		else
		{
			popupActionTextPosition = Vector3.zero;
		}
		
		if(loadData.ContainsKey("ArrowPositionRectinaIpad"))
		{
			string str2 			= 	loadData["ArrowPositionRectinaIpad"].ToString().Trim(new[] { '{', '}' });
			float x2 				= 	float.Parse(str2.Split(new[] { ',' })[0]);
			float y2 				= 	float.Parse(str2.Split(new[] { ',' })[1]);
			arrowPositionRectinaIpad = 	new Vector3(x2,y2,0f);
		}
		else
		{
			arrowPositionRectinaIpad = Vector3.zero;
		}
		
		// At iPad resolution, an ArrowPositioniPad value replaces the arrowPosition parsed above,
		// so this block must run after the ArrowPosition parse.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			if(loadData.ContainsKey("ArrowPositioniPad"))
			{
				string str3 			= 	loadData["ArrowPositioniPad"].ToString().Trim(new[] { '{', '}' });
				float x3 				= 	float.Parse(str3.Split(new[] { ',' })[0]);
				float y3 				= 	float.Parse(str3.Split(new[] { ',' })[1]);
				arrowPosition			= 	new Vector3(x3,y3,0f);
			}
			else
			{
				arrowPositionRectinaIpad = Vector3.zero;
			}
		}
		
		if(loadData.ContainsKey("layerPosition"))
		{
			string str6 			= 	loadData["layerPosition"].ToString().Trim(new[] { '{', '}' });
			float x6 				= 	float.Parse(str6.Split(new[] { ',' })[0]);
			float y6 				= 	float.Parse(str6.Split(new[] { ',' })[1]);
			layerPosition 			= 	new Vector3(x6,y6,0f);
		}
		else
		{
			layerPosition = Vector3.zero;
		}
	}
}

public class TutorialStepsSet
{
	/// <summary>
	/// Steps keep the order of the Steps list in the source table.
	/// </summary>
	public List<TutorialStepInfo> steps;
	public int level;
	
	/// <summary>
	/// Steps must be present, since its Count bounds the loop. Level is read after the steps, so a
	/// bad step stops the load before the level is parsed.
	/// </summary>
	public TutorialStepsSet(Hashtable loadData)
	{
		// Get the Steps
		steps			= 	new List<TutorialStepInfo>();
		ArrayList temp	= 	loadData["Steps"] as ArrayList;
		int tempindex;
		for(tempindex = 0;tempindex < temp.Count; tempindex++)
		{
			steps.Add(new TutorialStepInfo(loadData,tempindex));
		}
		// Get the Corresponding Level.
		level 			= 	int.Parse(loadData["Level"].ToString());
	}
}


public struct ChallengeTutorialStepsInfo
{
	public string description;
	public Vector3 descriptionPosition;
	public Vector3 actionTextPos;
	public string popupActionDescription;
	public string trigger;
	public int triggerValue;
	public int arrowDirection;
	public int popUpStyle;
	public string highlight;
	public Vector3 arrowPosition;
	public Vector3 touchOrigin;
	public Vector3 touchSize;
	public string tutorialType;
	public string triggerType;
	public int iconType;
	public string charecterId;
	public int tutorialIndex;
	public int fireCharecterId;
	/// <summary>
	/// Unlike TutorialStepInfo, this constructor receives one step's table directly. Absent
	/// character, icon and fire ids default to "-1" or -1, and absent tutorial and trigger types
	/// default to null.
	/// </summary>
	public ChallengeTutorialStepsInfo(Hashtable loadData)
	{
		// Description is required here, whereas the plain tutorial step treats its description as
		// optional.
		this.description 	= 	loadData["Description"].ToString();
		if(loadData.ContainsKey("PopupActionType"))
		{
			popupActionDescription = loadData["PopupActionType"].ToString();
		}
		else
		{
			popupActionDescription =null;
		}
		this.trigger = loadData["Trigger"].ToString();
		this.triggerValue = int.Parse(loadData["TriggerValue"].ToString());
		this.arrowDirection = int.Parse(loadData["ArrowDirection"].ToString());
		// The style is read from PopUpStyle with a capital U, unlike PopupStyle in the plain
		// tutorial step. Hashtable keys here compare case-sensitively, so the two spellings are
		// different keys.
		this.popUpStyle = int.Parse(loadData["PopUpStyle"].ToString());
		this.highlight = loadData["Highlight"].ToString();
		this.tutorialIndex  = int.Parse(loadData["tutorialIndex"].ToString());
		
		// Have to convert to the Vector3
		string str 		= 	loadData["ArrowPosition"].ToString().Trim(new[] { '{', '}' });
		float x 		= 	float.Parse(str.Split( new [] {','})[0]);
		float y 		= 	float.Parse(str.Split( new [] {','})[1]);
		this.arrowPosition 	= 	new Vector3(x,y,0);
		if(loadData.ContainsKey("DescriptionPosition"))
		{
			string str2 		= 	loadData["DescriptionPosition"].ToString().Trim(new[] { '{', '}' });
			float x2 			= 	float.Parse(str2.Split(new[] { ',' })[0]);
			float y2 			= 	float.Parse(str2.Split(new[] { ',' })[1]);
			this.descriptionPosition 	= 	new Vector3(x2,y2,0f);
		}
		else
		{
			this.descriptionPosition = Vector3.zero;
		}
		if(loadData.ContainsKey("ActionTextPosition"))
		{
			string str2 		= 	loadData["ActionTextPosition"].ToString().Trim(new[] { '{', '}' });
			float x2 			= 	float.Parse(str2.Split(new[] { ',' })[0]);
			float y2 			= 	float.Parse(str2.Split(new[] { ',' })[1]);
			this.actionTextPos 	= 	new Vector3(x2,y2,0f);
		}
		else
		{
			this.actionTextPos = Vector3.zero;
		}
		// Touch Locking for the challenge skip tutorial
		if(loadData.ContainsKey("TouchOrigin"))
		{
			string str2 		= 	loadData["TouchOrigin"].ToString().Trim(new[] { '{', '}' });
			float x2 			= 	float.Parse(str2.Split(new[] { ',' })[0]);
			float y2 			= 	float.Parse(str2.Split(new[] { ',' })[1]);
			this.touchOrigin 	= 	new Vector3(x2,y2,0f);
		}
		else
		{
			this.touchOrigin = Vector3.zero;
		}
		if(loadData.ContainsKey("TouchSize"))
		{
			string str2 		= 	loadData["TouchSize"].ToString().Trim(new[] { '{', '}' });
			float x2 			= 	float.Parse(str2.Split(new[] { ',' })[0]);
			float y2 			= 	float.Parse(str2.Split(new[] { ',' })[1]);
			this.touchSize 	= 	new Vector3(x2,y2,0f);
		}
		else
		{
			this.touchSize = Vector3.zero;
		}
		if(loadData.ContainsKey("TutorialType"))
		{
			this.tutorialType		= loadData["TutorialType"].ToString();
		}
		else
		{
			this.tutorialType 		= null;
		}
		if(loadData.ContainsKey("TriggerType"))
		{
			this.triggerType		= loadData["TriggerType"].ToString();
		}
		else
		{
			this.triggerType 		= null;
		}
		if(loadData.ContainsKey("CharecterId"))
		{
			this.charecterId		= loadData["CharecterId"].ToString();
		}
		else
		{
			this.charecterId 		= "-1";
		}
		if(loadData.ContainsKey("IconType"))
		{
			this.iconType			= int.Parse(loadData["IconType"].ToString());
		}
		else
		{
			// -1 marks an absent icon type; int.Parse("-1") yields the same value as the literal.
			this.iconType 			= int.Parse("-1");
		}
		if(loadData.ContainsKey("CharcterFire"))
		{
			this.fireCharecterId	= int.Parse(loadData["CharcterFire"].ToString());
		}
		else
		{
			this.fireCharecterId 	= int.Parse("-1");
		}
	}
}
