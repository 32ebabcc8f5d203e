/*
 * Holds the settings of one tutorial step, parsed from a loaded Hashtable. The settings cover
 * text, trigger, arrow and popup style, highlighted objects, and several screen positions given as
 * "{x,y}" strings. Some keys are required and throw when missing. The others fall back to null,
 * Vector3.zero or -1.
 */
using UnityEngine;
using System.Collections;

public struct PVPTutorialStepsInfo{
	
	public string description;
	public Vector3 descriptionPosition ;
	public Vector3 actionTextPos;
	public string 	popupActionDescription;
	public string 	trigger;
	public int		triggerValue;
	
	public int	arrowDirection ;
	public int	popupStyle ;

	
	public string 	highlight ;	// object tag .. ex: 1,2 obj 1 tag = 1, obj 2 tag =2
	public Vector3	arrowPosition ;
	public Vector3 touchOrigin;
	public Vector3 touchSize;
	public string tutorialType;
	public string triggerType;
	public int iconType;
	public string charecterId;
	public int tutorialIndex;
	public int fireCharecterId;
	
	/// <summary>
	/// Description, Trigger, TriggerValue, ArrowDirection, PopUpStyle, Highlight, tutorialIndex and
	/// ArrowPosition are required. A missing key throws NullReferenceException, and a non-integer
	/// value throws FormatException.
	/// </summary>
	public PVPTutorialStepsInfo(Hashtable loadData){		
		description		= loadData["Description"].ToString();
		popupActionDescription		= loadData.ContainsKey("PopupActionType") ? loadData["PopupActionType"].ToString() : null;
		trigger			= loadData["Trigger"].ToString();
		triggerValue	= int.Parse(loadData["TriggerValue"].ToString());
		arrowDirection	= int.Parse( loadData["ArrowDirection"].ToString() );
		popupStyle		= int.Parse( loadData["PopUpStyle"].ToString() );
		highlight		= loadData["Highlight"].ToString();
		tutorialIndex	= int.Parse(loadData["tutorialIndex"].ToString());
	
		// Only the outer braces are trimmed, then the first two comma-separated parts are read.
		// For example, "{120,45}" gives (120, 45, 0). z is always 0, and any third part is
		// ignored.
		string pos = loadData["ArrowPosition"].ToString().Trim(new char[]{'{','}'});
		float x = float.Parse(pos.Split(new char[]{','})[0]);
		float y = float.Parse(pos.Split(new char[]{','})[1]);
		
		arrowPosition = new Vector3(x,y,0);	

		// The optional positions fall back to Vector3.zero, which cannot be told apart from an
		// explicit "{0,0}".
		if(loadData.ContainsKey("DescriptionPosition")){
			string descriptionPos = loadData["DescriptionPosition"].ToString().Trim(new char[]{'{','}'});
			float x1 = float.Parse(descriptionPos.Split(new char[]{','})[0]);
			float y1 = float.Parse(descriptionPos.Split(new char[]{','})[1]);
			descriptionPosition = new Vector3(x1,y1,0);
		}else{
			descriptionPosition = Vector3.zero;
		}

		if(loadData.ContainsKey("ActionTextPosition")){
			string actionTextPos1 = loadData["ActionTextPosition"].ToString().Trim(new char[]{'{','}'});
			float x2 = float.Parse(actionTextPos1.Split(new char[]{','})[0]);
			float y2 = float.Parse(actionTextPos1.Split(new char[]{','})[1]);
			actionTextPos = new Vector3(x2,y2,0);
		}else{
			actionTextPos = Vector3.zero;
		}

		if(loadData.ContainsKey("TouchOrigin")){
			string TouchOrigin = loadData["TouchOrigin"].ToString().Trim(new char[]{'{','}'});
			float touchOriginx = float.Parse(TouchOrigin.Split(new char[]{','})[0]);
			float touchOriginy = float.Parse(TouchOrigin.Split(new char[]{','})[1]);
			touchOrigin = new Vector3(touchOriginx,touchOriginy,0);
		}else{
			touchOrigin = Vector3.zero;
		}
		
		if(loadData.ContainsKey("TouchSize")){
			string TouchSizePos = loadData["TouchSize"].ToString().Trim(new char[]{'{','}'});
			float toucSizex = float.Parse(TouchSizePos.Split(new char[]{','})[0]);
			float toucSizey = float.Parse(TouchSizePos.Split(new char[]{','})[1]);
			 touchSize = new Vector3(toucSizex, toucSizey,0);
		}else{
			touchSize = Vector3.zero;
		}
		

		// These keys are read as spelled, including CharecterId and CharcterFire. The absent ids
		// become -1: the string "-1" for charecterId and the integer -1 for iconType and
		// fireCharecterId.
		tutorialType	= loadData.ContainsKey("TutorialType") ? loadData["TutorialType"].ToString() : null;
		triggerType	= loadData.ContainsKey("TriggerType") ? loadData["TriggerType"].ToString() : null;
		charecterId = loadData.ContainsKey("CharecterId") ? loadData["CharecterId"].ToString() : "-1";
		iconType = loadData.ContainsKey("IconType") ? int.Parse( loadData["IconType"].ToString() ) : int.Parse("-1");
		fireCharecterId = loadData.ContainsKey("CharcterFire") ? int.Parse( loadData["CharcterFire"].ToString() ) : int.Parse("-1");
		
	}
}
