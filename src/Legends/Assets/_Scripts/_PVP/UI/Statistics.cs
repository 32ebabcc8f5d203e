/*
 * Builds a scrollable list of the player's PVP statistics when the screen starts. Each Show method
 * loads the same Empty_Item prefab from the PVP resource path, fills its TextName and TextNumber
 * labels, parents the copy under Grid and scales it. Start must find the scroll view and Grid
 * before any Show call, because every row is parented to Grid. The counts come from
 * SessionManager, while the points row reads CurrentRank from PVP_MainDriver. Once all rows exist,
 * Start lays out the grid and resets the scroll view, and Exit plays a close sound, switches the
 * UI state and destroys the screen.
 */
using UnityEngine;

/// <summary>
/// Shows the statistics
/// </summary>
public class Statistics : MonoBehaviour 
{
	/// <summary>
	/// Found under "Menu_Center/DraggablePanel"; the prefab must contain that path, or the chained
	/// GetComponent call fails.
	/// </summary>
	UIScrollView scrollview;
	/// <summary>
	/// Child "Grid" of the scroll view, which becomes the parent of every statistics row.
	/// </summary>
	GameObject Grid;
	// Use this for initialization
	void Start () {
		scrollview = transform.FindChild("Menu_Center/DraggablePanel").GetComponent<UIScrollView>();
		Grid = scrollview.transform.FindChild("Grid").gameObject;
		// Rows are created in this order, so destroyed ships come before damaged ships and points
		// come last.
		ShowTotalbattles();
		ShowWinbattles();
		ShowLostbattles();
		ShowDestroyedShips();
		ShowDamgedShips();
		ShowRank();
		// The flag asks the grid to lay out again later, and Reposition lays out the six rows at
		// once, so ResetPosition below sees their final bounds.
		Grid.GetComponent<UIGrid>().repositionNow = true;
		Grid.GetComponent<UIGrid>().Reposition();
		scrollview.ResetPosition();
	}

	/// <summary>
	/// Shows the totalbattles.
	/// </summary>
	void ShowTotalbattles()
	{
		// Resources.Load runs again for each row, and the loaded prefab is cast to GameObject
		// before and after Instantiate.
		GameObject obj = Instantiate((Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Empty_Item") as GameObject))as GameObject;
		obj.transform.FindChild("TextName").GetComponent<UILabel>().text = "Battles Fought: ";
		obj.transform.FindChild("TextNumber").GetComponent<UILabel>().text = SessionManager.SharedInstance().GetTotalBattle().ToString();
		// Setting transform.parent keeps the world transform, so the scale is set afterwards to
		// give a fixed local size inside the grid.
		obj.transform.parent = Grid.transform;
		obj.transform.localScale = new Vector3(0.8f,0.75f,0);
	}

	/// <summary>
	/// Shows the winbattles.
	/// </summary>
	void ShowWinbattles()
	{
		GameObject obj = Instantiate((Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Empty_Item") as GameObject))as GameObject;
		obj.transform.FindChild("TextName").GetComponent<UILabel>().text = "Battles Won: ";
		obj.transform.FindChild("TextNumber").GetComponent<UILabel>().text = SessionManager.SharedInstance().GetBattleWinCount().ToString();
		obj.transform.parent = Grid.transform;
		obj.transform.localScale = new Vector3(0.8f,0.75f,0);
	}

	/// <summary>
	/// Shows the lostbattles.
	/// </summary>
	void ShowLostbattles()
	{
		GameObject obj = Instantiate((Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Empty_Item") as GameObject))as GameObject;
		obj.transform.FindChild("TextName").GetComponent<UILabel>().text = "Battles Lost: ";
		obj.transform.FindChild("TextNumber").GetComponent<UILabel>().text = SessionManager.SharedInstance().GetBattleLostCount().ToString();
		obj.transform.parent = Grid.transform;
		obj.transform.localScale = new Vector3(0.8f,0.75f,0);
	}


	/// <summary>
	/// Shows the damged ships.
	/// </summary>
	void ShowDamgedShips()
	{
		GameObject obj = Instantiate((Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Empty_Item") as GameObject))as GameObject;
		obj.transform.FindChild("TextName").GetComponent<UILabel>().text = "Number Of Ships Damaged ";
		obj.transform.FindChild("TextNumber").GetComponent<UILabel>().text = SessionManager.SharedInstance().GetShipsDamagedCount().ToString();
		obj.transform.parent = Grid.transform;
		obj.transform.localScale = new Vector3(0.8f,0.75f,0);
	}

	/// <summary>
	/// Shows the destroyed ships.
	/// </summary>
	void ShowDestroyedShips()
	{
		GameObject obj = Instantiate((Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Empty_Item") as GameObject))as GameObject;
		obj.transform.FindChild("TextName").GetComponent<UILabel>().text = "Number Of Ships Destroyed ";
		obj.transform.FindChild("TextNumber").GetComponent<UILabel>().text = SessionManager.SharedInstance().GetShipsDestroyedCount().ToString();
		obj.transform.parent = Grid.transform;
		obj.transform.localScale = new Vector3(0.8f,0.75f,0);
	}

	/// <summary>
	/// Shows the rank.
	/// </summary>
	void ShowRank()
	{
		GameObject obj = Instantiate((Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Empty_Item") as GameObject))as GameObject;
		obj.transform.FindChild("TextName").GetComponent<UILabel>().text = "Current Points ";
		// This row reads PVP_MainDriver's CurrentRank rather than a SessionManager counter, even
		// though its label says points.
		obj.transform.FindChild("TextNumber").GetComponent<UILabel>().text = PVP_MainDriver.GetSharedInstance().CurrentRank.ToString();
		obj.transform.parent = Grid.transform;
		obj.transform.localScale = new Vector3(0.8f,0.75f,0);
		// Runs after the last row is added, before Start repositions the grid.
		scrollview.ResetPosition();
	}

	/// <summary>
	/// Exit this instance.
	/// </summary>
	public void Exit()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close);
		// Outside challenge mode, closing always returns to deck selection; in challenge mode it
		// returns to whatever state the controller recorded as previous.
		if(!PVP_MainDriver.ChallengeMode)
		{
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.DeckSelectionScreen);
		}
		else
		{
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.GetSharedInstance().PreviousState);
		}
		// Destroys the whole screen object, not only this component.
		Destroy(gameObject);
	}
}
