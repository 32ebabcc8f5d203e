/*
 * Button handlers for the uniform store screen. Each enable registers the return handler as the
 * device back-button action. Navigation buttons play a confirm sound and raise one event through
 * the shared EventHandler. Each of the four purchase buttons reads a code string from a label
 * found at a fixed path under the NGUI camera's first child, and raises
 * EVENT_REAL_PURCHASE_UNIFORM with that code. GetHolodeckObject turns a screen touch into the
 * holodeck item under it by raycasting from the game UI camera.
 */
using System;
using System.Collections;
using UnityEngine;

public class UniformsScreenAction : MonoBehaviour 
{
	/// <summary>
	/// The camera used by GetHolodeckObject's raycast. It is found by path in Start and looked up
	/// again there if it is still null, for example when a touch is handled before Start has run.
	/// </summary>
	private Camera gameCamera;
	
	void Start()
	{
		gameCamera = GameObject.Find("GameUI/Camera").camera;
	}

	/// <summary>
	/// Also reached through the device back key, so where the player lands depends only on
	/// UIController.m_bIsFromShipView at the moment of the click.
	/// </summary>
	public void OnClickReturn ()
	{
		//Send event to open main menu if the player came from the ship view(main menu)
		if( UIController.m_bIsFromShipView )
		{
			EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_SHOW_MAINMENU );
		}
		//Otherwise the player came from the exploration 
		else
		{
			EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_SHOW_EXPLORATIONMAPPANEL );
		}
		
		// sound for the return button
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Close, 1.0f, false, 1, -1 );
	}

	public void OnEnable()
	{
		// The delegate names OnClickReturn by string, so renaming that method stops the device
		// back key from reaching it without any compile error.
		EventDelegate deviceDelegate = new EventDelegate( this, "OnClickReturn" );
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(deviceDelegate);
		
		//Update the register button cost label
		UniformSelectionManager.GetSharedInstance().UpdateLocalisedCost();
	}

	// button action for Ship button
	public void OnClickShip()
	{
		// sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1 );
		
		// send event EVENT_SHIP_CLICK
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_SHIP_CLICK );
	}

	// button action for Series Pack button
	public void OnClickSeriesPack()
	{
		// sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1 );
		
		// send event EVENT_SERIESPACKSCREEN_ENABLE
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_SERIESPACKSCREEN_ENABLE );
	}

	// button action for Federation Exchange button
	public void OnClickFederationExchange()
	{
		// sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1 );
		
		// send event EVENT_SHOW_STORE
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_SHOW_STORE );
	}

	/// <summary>
	/// The four purchase handlers differ only in the hierarchy path of the code label. The path
	/// must match the scene exactly: if a child is missing, the lookup returns null and the
	/// .gameObject access throws before any event is raised.
	/// </summary>
	public void OnClickWrathofKhanPurchase()
	{
		// sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1 );
		
		// code field
		GameObject code =((Transform)UIController.camera_nui.transform.GetChild(0).FindChild("SpecialUniformScreen/Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Label_UniformCode") ).gameObject;
		
		string codeId = code.GetComponent<UILabel>().text;
			
		// The label text is sent as-is under the key "code", with no check for an empty string.
		Hashtable data = new Hashtable();
		data.Add("code", codeId);
		
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_REAL_PURCHASE_UNIFORM, data );
	}
	
	/// <summary>
	/// Reads the label under ThirdTab. The Voyager handler also uses a Centerpannel_011, but under
	/// FourthTab, so the tab segment is what tells the two apart.
	/// </summary>
	public void OnClickNextGenerationUniformPackPurchase()
	{
		// sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1 );
		
		// code field
		GameObject code =((Transform)UIController.camera_nui.transform.GetChild(0).FindChild("SpecialUniformScreen/Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Label_UniformCode") ).gameObject;
		
		string codeId = code.GetComponent<UILabel>().text;
			
		Hashtable data = new Hashtable();
		data.Add("code", codeId);
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_REAL_PURCHASE_UNIFORM, data );
	}
	
	/// <summary>
	/// Reads the label under FirstTab/Centerpannel_09.
	/// </summary>
	public void OnClickOriginalGenerationUniformPackPurchase()
	{
		// sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1 );
		
		// code field
		GameObject code =((Transform)UIController.camera_nui.transform.GetChild(0).FindChild("SpecialUniformScreen/Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Label_UniformCode") ).gameObject;
		
		string codeId = code.GetComponent<UILabel>().text;
			
		Hashtable data = new Hashtable();
		data.Add("code", codeId);
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_REAL_PURCHASE_UNIFORM, data );
	}
	
	public void OnClickVoyagerUniformPackPurchase()
	{
		// sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1 );
		
		// code field
		GameObject code =((Transform)UIController.camera_nui.transform.GetChild(0).FindChild("SpecialUniformScreen/Pannel/CenterPannel/DraggablePanel/FourthTab/Centerpannel_011/Label_UniformCode") ).gameObject;
		
		string codeId = code.GetComponent<UILabel>().text;
			
		Hashtable data = new Hashtable();
		data.Add("code", codeId);
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_REAL_PURCHASE_UNIFORM, data );
	}
	
	// Method to return the GameObject (holodeckItem) on touching the screen.
	public GameObject GetHolodeckObject( Vector2 touchPos )
	{
		// The lazy lookup covers calls that arrive before Start has assigned the camera.
		if( gameCamera == null )
		{
			gameCamera = GameObject.Find("GameUI/Camera").camera;
		}
		Ray ray = gameCamera.ScreenPointToRay( touchPos );

		RaycastHit hit;
		
		// Physics.Raycast reports only the nearest collider along the ray, with no distance limit.
		if( Physics.Raycast( ray, out hit, Mathf.Infinity ) )
		{
			// Only a nearest hit tagged HolodeckItem counts. An untagged collider in front of an
			// item hides it, and the method returns null.
			if( hit.collider && hit.collider.gameObject.tag == "HolodeckItem" )
			{
				return hit.collider.gameObject;	
			}
		}

		return null;
	}
}
