/*
 * Plays a two-leaf door opening animation and builds a textured side-wall sprite attached to the
 * door. PlayDoorAnim fires the Open trigger on the left and right child animators. It plays an
 * opening sound only when the camera is zoomed in, a listed UI state is active and no popup is
 * shown. Further calls are then ignored for 2.5 seconds through a flag that Invoke clears. The
 * side wall is made by instantiating a prefab under this transform, then setting its sprite frame
 * by name or by index.
 */
using UnityEngine;

public class DoorAnim : MonoBehaviour {
	
	/// <summary>
	/// Animators of the children named "L Door" and "R Door". They are cached in Start and looked
	/// up again in PlayDoorAnim if still null, so a call that arrives before Start has run still
	/// finds them.
	/// </summary>
	private Animator leftDoorAnim;
	private Animator rightDoorAnim;
	private GameObject m_ptrDoorSideWall;
	
	/// <summary>
	/// Cooldown flag, set on every accepted PlayDoorAnim call and cleared 2.5 seconds later. Calls
	/// inside that window return at once, so neither the sound nor the triggers repeat.
	/// </summary>
	private bool m_bIsAnimPlayedRecently;
	
	void Start () {
		leftDoorAnim = transform.FindChild ("L Door").GetComponent<Animator>();
		rightDoorAnim = transform.FindChild ("R Door").GetComponent<Animator>();
	}
	
	public void PlayDoorAnim()
	{
		if(m_bIsAnimPlayedRecently) return;
		
		// The sound needs an orthographic size of 700 or less: 600 plays, 800 stays silent. The
		// Open triggers below fire either way.
		if(Camera.main.orthographicSize <= 700) { 	
			if(UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.None ||
				UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.RoomMoveMenu ||
					UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ConstructRoomMenu ||
					UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.StaticRoomsMenu) {
				
				if(!PopUp.g_PopupExists) {
					SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_Door_Open, 1f, false, 1, -1 );
				}
			}
		}
		m_bIsAnimPlayedRecently = true;
		Invoke("DisablePlayedAnimationPlayedRecently", 2.5f);
		if(leftDoorAnim == null) {
			leftDoorAnim = transform.FindChild ("L Door").GetComponent<Animator>();
		}
		if(rightDoorAnim == null) {
			rightDoorAnim = transform.FindChild ("R Door").GetComponent<Animator>();
		}
		leftDoorAnim.SetTrigger("Open");		
		rightDoorAnim.SetTrigger("Open");
	}
	
	/// <summary>
	/// Each completion callback resets PlayAnim on the other leaf's animator, so both resets happen
	/// only once both callbacks have fired.
	/// </summary>
	public void RightAnimCompleted()
	{
		leftDoorAnim.SetBool("PlayAnim", false);
	}
	
	public void LeftAnimCompleted()
	{
		rightDoorAnim.SetBool("PlayAnim", false);
	}
	
	private void DisablePlayedAnimationPlayedRecently()
	{
		m_bIsAnimPlayedRecently = false;
	}
	 
	/// <summary>
	/// Each overload instantiates a fresh side wall before texturing it. Calling it twice parents
	/// two side walls under the door, and only the latest is kept in m_ptrDoorSideWall.
	/// </summary>
	public void GenerateAndSetSideWallDoorTexture(string code) {
		GenerateDoorSideWall();
		SetDoorSideWallTextureFromCode(code);
	}
	
	public void GenerateAndSetSideWallDoorTexture(int index) {
		GenerateDoorSideWall();
		SetDoorSideWallTextureFromIndex(index);
	}
	
	/// <summary>
	/// Needs one of the GenerateAndSet overloads to have run first, since m_ptrDoorSideWall is only
	/// assigned there. The frame name is the tile code plus "_door", so "abc" selects "abc_door".
	/// </summary>
	public void SetDoorSideWallTextureFromCode(string tileCode) {
		
		string frameName = tileCode + "_door";
		
		m_ptrDoorSideWall.transform.GetComponent<OTSprite>().frameName = frameName;
	}
	
	private void SetDoorSideWallTextureFromIndex(int index) {
		m_ptrDoorSideWall.transform.GetComponent<OTSprite>().frameIndex = index;
	}
	
	private void GenerateDoorSideWall()
	{
		m_ptrDoorSideWall = Utility.instantiateGameObjectFormBundle (null, "GamePlay/Prefabs/SideDoor");
		m_ptrDoorSideWall.transform.parent = transform;
		m_ptrDoorSideWall.transform.localPosition = new Vector3(-0.036f, -0.054f, 0);
		m_ptrDoorSideWall.transform.localScale = new Vector3(0.04f, 0.47f, 1);
		m_ptrDoorSideWall.GetComponent<OTSprite>().depth = -2;
		m_ptrDoorSideWall.layer = LayerMask.NameToLayer("TileLayer");
	}
	
	
	
}
