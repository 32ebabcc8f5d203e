/*
 * Picks and plays an intro clip by popup type each time the object is enabled.
 * OnFormationAnimationCompletion then switches to the matching blink clip and recolours the
 * popup's labels and buttons. The clips and child objects are looked up by name, so renaming them
 * in the prefab breaks these lookups.
 */
using UnityEngine;

public class MissionPopupAnimationTransition : MonoBehaviour
{
	public PopupType m_ePopupType;

	// Use this for initialization
	void Start ()
	{	
	}
	
	void OnEnable()
	{
		// Types other than MissionFailure, MissionStart and MissionSuccess play no clip here.
		if(m_ePopupType==PopupType.MissionFailure)
		{
			animation.clip=animation.GetClip("Mission Failure_Popup Formation _AC");
			animation.Play();
		}
		else if(m_ePopupType==PopupType.MissionStart)		
		{
			animation.clip=animation.GetClip("MissionStart_PopupBlink");
			animation.Play();
		}
		else if(m_ePopupType==PopupType.MissionSuccess)
		{
			animation.clip=animation.GetClip("Mission Success_Popup Formation_AC");
			Debug.Log("inside enable: "+animation.clip);
			animation.Play();			
		}
		
	}
	
	private void StopAnimation()
	{
	}
	
	private void OnFormationAnimationCompletion()
	{
		if(m_ePopupType == PopupType.MissionFailure)
		{
			animation.clip=animation.GetClip("Mission Failure_PopupBlink_AC");
			animation.Play();					
		}
		else if(m_ePopupType==PopupType.MissionStart)
		{
			transform.FindChild("Anchor - Right/btn_Reject").GetComponent<UISprite>().color=new Color32(38,106,220,255);			
			// MissionStart plays the same blink clip that OnEnable already started.
			animation.clip=animation.GetClip("MissionStart_PopupBlink");
			animation.Play();
			
		}
		else if(m_ePopupType==PopupType.MissionSuccess)
		{
			animation.clip=animation.GetClip("Mission Success_popupBlink_AC");
			animation.Play();
			
			transform.FindChild("Anchor - Right/btn_Share/Text_Enagage").GetComponent<UILabel>().color=Color.black;
			transform.FindChild("Anchor - Right/btn_Share").GetComponent<UISprite>().color=new Color32(38,106,220,255);
			
		}
		
		// The remaining recolouring runs for every popup type, after the type-specific branch.
		transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>().color=new Color32(38,194,225, 255);
		transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>().color=Color.white;
		
		transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>().color=Color.white;
		
		transform.FindChild("Anchor - Right/btn_Accept").GetComponent<UISprite>().color=Color.white;
		transform.FindChild("Anchor - Right/btn_Accept/Text_Enagage").GetComponent<UILabel>().color=Color.black;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
