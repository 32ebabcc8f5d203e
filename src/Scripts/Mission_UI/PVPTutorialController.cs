/*
 * Drives the step-by-step PvP tutorial as an event-driven singleton that keeps the current step
 * and saves progress through SessionManager. For each step it shows an arrow and a text popup
 * taken from PVP_MainDriver.g_pszTutorialInfo. EVENT_START_PVP_TUTORIAL sets the starting step
 * from the saved status. Each EVENT_PVP_TUTORIAL_NEXT_STEP destroys the previous arrow and popup,
 * advances the step and builds the new ones. EVENT_PVP_TUTORIAL_FINISHED saves -1 as completed,
 * and other screens call the arrow helpers and collider toggles to limit what the player can touch
 * at given steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVPTutorialController : IEventListener
{
	#region ===  Member Fields ===
	
	private Const.POPUP_DIRECTION_TYPE popUpAnimatingType;
	private Const.ARROW_DIRECTION_ANIMATION arrowDirectionType;
	public bool b_IsPVPTutorialRunning = false;
	/// <summary>
	/// -1 means before step 0, so the first NEXT_STEP lands on index 0 of the tutorial info list.
	/// </summary>
	public int tutorialStepCount = -1;
	public GameObject g_ptrTutorialArrow;
	public GameObject g_ptrTutorialPopup;
	public PVPTutorialStepsInfo m_PVPTutorialInfo;
	
	/// <summary>
	/// Registers in the constructor, so the first GetSharedInstance call is enough to start
	/// receiving tutorial events.
	/// </summary>
	public PVPTutorialController()
	{
		b_IsPVPTutorialRunning = false;
		tutorialStepCount = -1;
		RegisterEvents();
	}
	
	private static PVPTutorialController m_SharedInsatance = null;
	
	public static PVPTutorialController GetSharedInstance()
	{
		if (m_SharedInsatance == null)
		{
			m_SharedInsatance = new PVPTutorialController();
		}
		
		return m_SharedInsatance;
	}
	
	#endregion
	
	#region === Event Methods ===
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_START_PVP_TUTORIAL, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_PVP_TUTORIAL_FINISHED, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_START_PVP_TUTORIAL, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PVP_TUTORIAL_FINISHED, this);
	}
	
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch(type)
		{
			case EventId.EVENT_START_PVP_TUTORIAL :
			{
				StartPVPTutorial();
				break;
			}
        
			case EventId.EVENT_PVP_TUTORIAL_NEXT_STEP :
			{
				UpdatePVPTutorialNextStep();
				break;
			}
			
			case EventId.EVENT_PVP_TUTORIAL_FINISHED :
			{
				StopPVPTutorial();
				break;
			}
		}
	}
	
	#endregion
	
	#region === PVP Tutorial Controls  ===
	
	/// <summary>
	/// A saved status below 11, including the -1 completion value, restarts from scratch and clears
	/// arena ships, officers and cards. A status of 11 to 22 resumes at Find Match: e.g. saved 15
	/// becomes 8, the event below makes it 9, and the caller's NEXT_STEP makes it 10. A status
	/// above 22 is kept, so the next advance continues from it.
	/// </summary>
	public void StartPVPTutorial()
	{
		b_IsPVPTutorialRunning = true;

        tutorialStepCount = SessionManager.SharedInstance().GetCurrentPVPTutorialStatus();
        Debug.Log("StartPVPTutorial =====> tutorialStepCount: " + tutorialStepCount);
		if (tutorialStepCount < 11)
		{
			tutorialStepCount = -1;
			SessionManager.SharedInstance().RemoveShipsInArena();
			SessionManager.SharedInstance().RemoveAssignedOfficersFromShips();
			SessionManager.SharedInstance().RemoveAssignedCardsFromShips();
		}
		else if (tutorialStepCount >= 11 && tutorialStepCount <= 22)
		{
			// the next step below and the caller's bring it to Find Match (10)
			tutorialStepCount = 8;
			if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
				// Only Find Match stays clickable; menu colliders and ship slots are switched off.
				PVP_UIController.GetSharedInstance().SetMenuColliders(false);
				PVP_UIController.GetSharedInstance().EnableShipSlots(false);
				PVP_UIController.GetSharedInstance().EnableFindMatch(true);
			}
		}
	}
	
	/// <summary>
	/// Each advance saves the new step so StartPVPTutorial can resume from it; e.g. a count of 4
	/// becomes 5, logs PVP_Tutorial_Step_5 and loads entry 5.
	/// </summary>
	public void UpdatePVPTutorialNextStep()
	{
		DismissTutorialView();
		tutorialStepCount++;

		Hashtable analyticsRec = new Hashtable();
		analyticsRec.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "PVP_Tutorial_Step_" + tutorialStepCount, analyticsRec);

        Debug.Log("UpdatePVPTutorialNextStep =====> tutorialStepCount: " + tutorialStepCount);
        
		// With no tutorial info loaded, the step still advances and is logged, but nothing is
		// shown or saved.
		if (PVP_MainDriver.g_pszTutorialInfo != null && PVP_MainDriver.g_pszTutorialInfo.Count > 0)
	    {
			// The step number indexes the list directly, so it must stay below the list's Count.
			Hashtable info = PVP_MainDriver.g_pszTutorialInfo[tutorialStepCount] as Hashtable;
			m_PVPTutorialInfo = new PVPTutorialStepsInfo(info);

			ShowArrowToPointInShip();
			UpdateTutorialStatus(tutorialStepCount);
			PVP_UIController.GetSharedInstance().SetButtonCollidersStatusforTutorial(tutorialStepCount);
		}
	}
	
	/// <summary>
	/// Needs m_PVPTutorialInfo set. The arrow and popup are parented to the popup menu so they show
	/// over the current screen.
	/// </summary>
	public void ShowArrowToPointInShip()
	{
		g_ptrTutorialArrow = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/TutorialArrow").gameObject;
		g_ptrTutorialArrow.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform;
		g_ptrTutorialArrow.transform.localPosition = m_PVPTutorialInfo.arrowPosition;
		g_ptrTutorialArrow.transform.localScale = Vector3.one;
		g_ptrTutorialArrow.transform.localRotation = Quaternion.Euler(0, 0, m_PVPTutorialInfo.arrowDirection);		
		SetTutorialArrowSize();
			
		// On 4:3 screens, an arrow not at 0, 90, 180 or 270 degrees gets a 40 degree tilt about x
		// while keeping its z angle.
		if (Mathf.Approximately((float)Screen.width / Screen.height , 1.3333334f))
		{
			if (!Mathf.Approximately(g_ptrTutorialArrow.transform.localRotation.eulerAngles.z, 0.0f))
			{
				if (!Mathf.Approximately(g_ptrTutorialArrow.transform.localRotation.eulerAngles.z, 90.0f))
				{
					if (!Mathf.Approximately(g_ptrTutorialArrow.transform.localRotation.eulerAngles.z, 180.0f))
					{
						if (!Mathf.Approximately(g_ptrTutorialArrow.transform.localRotation.eulerAngles.z, 270.0f))
						{
							g_ptrTutorialArrow.transform.localRotation = Quaternion.Euler(40, 0, g_ptrTutorialArrow.transform.localRotation.eulerAngles.z);
						}
					}
				}
			}
		}
		
		float x = 0;
		float y = 0;
		// Popup style picks the prefab and offset: 1 is top at y -125, 2 is left at the origin,
		// and 3 is bottom at y 140. Any other style creates no popup. When called from
		// UpdatePVPTutorialNextStep the field was already nulled, so that step shows only the
		// arrow.
		switch (this.m_PVPTutorialInfo.popupStyle)
		{
			case 3:
			{
				g_ptrTutorialPopup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Tutorial_PopUp_Type_Bottom").gameObject;
				x = 0;
				y = 140;
				break;
			}
			case 2:
			{
				g_ptrTutorialPopup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Tutorial_PopUp_Type_Left").gameObject;
				x = 0;
				y = 0;
				break;
			}
			case 1:
			{
				g_ptrTutorialPopup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Tutorial_PopUp_Type_Top").gameObject;
				x = 0;
				y = -125;
				break;
			}
			default:
			{				
				break;
			}
		}
		
		if (g_ptrTutorialPopup != null)
		{
			g_ptrTutorialPopup.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform;
			g_ptrTutorialPopup.transform.localPosition = new Vector3(x, y, 0.0f);
			g_ptrTutorialPopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			UILabel lbl_description = g_ptrTutorialPopup.transform.FindChild("Anchor/Text-Tap").GetComponent<UILabel>();
			string txt_description = m_PVPTutorialInfo.description;
			lbl_description.text = txt_description;
			lbl_description.transform.localPosition = m_PVPTutorialInfo.descriptionPosition;
			
			// Only some prefabs have an Action_Text label, so it is filled only when found.
			if (g_ptrTutorialPopup.transform.FindChild("Anchor/Action_Text"))
			{				
				UILabel lbl_action = g_ptrTutorialPopup.transform.FindChild("Anchor/Action_Text").GetComponent<UILabel>();
				lbl_action.text = m_PVPTutorialInfo.popupActionDescription;
				lbl_action.transform.localPosition = m_PVPTutorialInfo.actionTextPos;
			}
		}
	}
	
	/// <summary>
	/// Acts only on 4:3 screens; elsewhere the arrow keeps its scale. Unity reports eulerAngles.z
	/// in 0 to 360, so an arrow set to -90 reads as 270 and gets scale one. An arrow at 0 or 180
	/// gets (1.25, 0.8, 1.25), and any other angle gets (1.25, 1, 1).
	/// </summary>
	private void SetTutorialArrowSize()
	{
		if (Mathf.Approximately((float)Screen.width / Screen.height, 1.3333334f))
		{
			if (Mathf.Approximately(g_ptrTutorialArrow.transform.localRotation.eulerAngles.z, 90.0f) || Mathf.Approximately(g_ptrTutorialArrow.transform.localRotation.eulerAngles.z, 270.0f))
			{
				g_ptrTutorialArrow.transform.localScale = Vector3.one;
			}
			else if (Mathf.Approximately(g_ptrTutorialArrow.transform.localRotation.eulerAngles.z, 180.0f) || Mathf.Approximately(g_ptrTutorialArrow.transform.localRotation.eulerAngles.z, 0.0f))
			{
				g_ptrTutorialArrow.transform.localScale = new Vector3(1.25f, 0.8f, 1.25f);
			}
			else
			{
				g_ptrTutorialArrow.transform.localScale = new Vector3(1.25f,1.0f,1.0f);
			}
		}
	}
	
	/// <summary>
	/// Shown once per device: the first call writes the PlayerPrefs key and every later call
	/// returns early. The popup destroys itself after 5 seconds, after which Unity's overloaded
	/// null check treats the field as null, so DestroyTutorialPopUp skips it.
	/// </summary>
	public void CreateTutorialTipPopUp()
	{
		if (!PlayerPrefs.HasKey("hintShown"))
		{
			PlayerPrefs.SetInt("hintShown", 1);
		}
		else
		{
			return;
		}

		g_ptrTutorialPopup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Tutorial_PopUp_Type_Top").gameObject;
		
		if (g_ptrTutorialPopup != null)
		{
			g_ptrTutorialPopup.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform;
			g_ptrTutorialPopup.transform.localPosition = new Vector3(-10, -140, 0.0f);
			g_ptrTutorialPopup.transform.localScale = Vector3.one;
			
			UILabel lbl_description = g_ptrTutorialPopup.transform.FindChild("Anchor/Text-Tap").GetComponent<UILabel>();
			UILabel lbl_action = g_ptrTutorialPopup.transform.FindChild("Anchor/Action_Text").GetComponent<UILabel>();
			

			lbl_action.text = string.Empty;
			string txt_description = "Damaged ships can be repaired by tapping on them and hitting “Repair”. Cards and officers get automatically unassigned from ships that are completely destroyed.";
			lbl_description.text = txt_description;
			lbl_description.transform.localPosition = new Vector3(0.0f, -2.0f, 0.0f);
			lbl_description.fontSize = 38;
			lbl_description.alignment = NGUIText.Alignment.Justified;
			lbl_description.SetDimensions(600, 130);
			UnityEngine.Object.Destroy(g_ptrTutorialPopup, 5);
		}
	}
	
	
	public void DestroyTutorialPopUp()
	{
		if (g_ptrTutorialPopup != null)
		{
			UnityEngine.Object.Destroy(g_ptrTutorialPopup);
			g_ptrTutorialPopup = null;
		}
	}
	
	public void DestroyTutorialArrowPopUp()
	{
		if (g_ptrTutorialArrow != null)
		{
			UnityEngine.Object.Destroy(g_ptrTutorialArrow);
			g_ptrTutorialArrow = null;
		}
	}
	
	public void DismissTutorialView()
	{
		DestroyTutorialPopUp();
		DestroyTutorialArrowPopUp();
	}	
	
	/// <summary>
	/// Saves -1, the value IsPVPTutorialCompleted checks, then hands power hour timing over to PvP
	/// and logs completion.
	/// </summary>
	public void StopPVPTutorial()
	{
		DismissTutorialView();
		b_IsPVPTutorialRunning = false;

		UpdateTutorialStatus(-1); //-1 represents tutorial completion
		
		PowerhourPVP.GetSharedInstance().CalculateTime();
		PowerhourPVP.GetSharedInstance().MovePowerhourtopvp();

		Hashtable analyticsRec = new Hashtable();
		analyticsRec.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "PVP_Tutorial_Completed", analyticsRec);
	}
	
	/// <summary>
	/// Reads the saved status rather than b_IsPVPTutorialRunning, so once StopPVPTutorial has run
	/// it stays true across sessions.
	/// </summary>
	public bool IsPVPTutorialCompleted()
	{
		if (SessionManager.SharedInstance().GetCurrentPVPTutorialStatus() == -1)
		{
			return true;
		}
		return false;
	}
	
	public bool IsPVPTutorialRunning()
	{
		return b_IsPVPTutorialRunning;
	}
	
	public int GetTutorialCurrentStep()
	{
		 return tutorialStepCount;
	}
	
	/// <summary>
	/// Updates the HUD details key first, then saves the step through SessionManager.
	/// </summary>
	public void UpdateTutorialStatus(int currentStep)
	{
		SessionManager.SharedInstance().UpdateHUDDetailsKey();
		SessionManager.SharedInstance().UpdatePVPTutorialStatus(currentStep);
	}
	
	/// <summary>
	/// Moves the existing arrow for the card type and step, so g_ptrTutorialArrow must already
	/// exist. Defense cards at steps 17, 19 and 21 get an arrow above pointing at 180 degrees, and
	/// other Defense steps get an arrow to the right at -90. Every other card type gets an arrow to
	/// the left at 90, and iPad resolution uses slightly different offsets.
	/// </summary>
	public void GetBattleCard(CardsInfo.CardType cardType)
	{		
		if (cardType == CardsInfo.CardType.Defense)
		{
			if (PVPTutorialController.GetSharedInstance().GetTutorialCurrentStep() == 17 || PVPTutorialController.GetSharedInstance().GetTutorialCurrentStep() == 19 ||
				PVPTutorialController.GetSharedInstance().GetTutorialCurrentStep() == 21)
			{
				if (ScreenResolution.g_bIsiPadResolution)
				{
					g_ptrTutorialArrow.transform.localPosition = new Vector3(100, 190, 0);
				}
				else
				{
					g_ptrTutorialArrow.transform.localPosition = new Vector3(110, 225, 0);
				}
				g_ptrTutorialArrow.transform.localRotation = Quaternion.Euler(0, 0, 180);	
			}
			else
			{				
				if (ScreenResolution.g_bIsiPadResolution)
				{
					g_ptrTutorialArrow.transform.localPosition = new Vector3(420, -35, 0);
				}
				else
				{
					g_ptrTutorialArrow.transform.localPosition = new Vector3(420, -30, 0);
				}
				g_ptrTutorialArrow.transform.localRotation = Quaternion.Euler(0, 0, -90);
			}		
		}
		else
		{
			if (ScreenResolution.g_bIsiPadResolution)
			{
				g_ptrTutorialArrow.transform.localPosition = new Vector3(-350, 0, 0);
			}
			else
			{
				g_ptrTutorialArrow.transform.localPosition = new Vector3(-350, -30, 0);
			}
			g_ptrTutorialArrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
		}
		SetTutorialArrowSize();
	}
		
	/// <summary>
	/// Same placement as the non-Defense, non-iPad case above, but without SetTutorialArrowSize.
	/// </summary>
	public void GetBattleCard() 
	{	    
		g_ptrTutorialArrow.transform.localPosition = new Vector3(-350, -30, 0);
		g_ptrTutorialArrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
	}
		
	/// <summary>
	/// Empty slots are skipped, so their objects are left untouched.
	/// </summary>
	public void EnableShipsInBattle(List<ShipsInfo> _battleShips, bool status)
	{
		for (int i = 0; i < _battleShips.Count; i++)
		{
			if (_battleShips[i].isEmptyShip == false)
			{
				_battleShips[i].shipObject.GetComponent<BoxCollider>().enabled = status;
			}
		}
	}

	public void EnableCardPointedByArrow()
	{
		GameObject cardsGrid = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("UIGrid2").gameObject;
		// Started through MainDriver because this class is not a MonoBehaviour and cannot run
		// coroutines itself.
		MainDriver.GetSharedInstance().StartExternalCoroutine(WaitForCardsToSpawn(cardsGrid));
	}

	/// <summary>
	/// Polls once per frame until the grid has children or is destroyed, then enables only the
	/// first card's collider. Each collider sits on a child named like its card.
	/// </summary>
	public IEnumerator WaitForCardsToSpawn(GameObject cardsGrid)
	{		
		while (cardsGrid != null && cardsGrid.transform.childCount <= 0)
		{
			yield return null;
		}
		
		if (cardsGrid == null)
		{
			yield break;
		}
		
		for (int i = 0; i < cardsGrid.transform.childCount; i++)
		{
			GameObject card = cardsGrid.transform.GetChild(i).gameObject;
			card.transform.FindChild(card.name).GetComponent<BoxCollider>().enabled = (i == 0);
		}
	}
	
	/// <summary>
	/// Only unregisters events; the shared instance and any arrow or popup remain.
	/// </summary>
	public void OnDestroy()
	{
		UnRegisterEvents();
	}
	
	#endregion	
}
