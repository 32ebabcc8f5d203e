/*
 * Fills an NGUI grid with selectable items and turns taps on them into a deck selection or a host
 * connection. Items are built either one per deck in the static m_AllDecks list or one per
 * multiplayer host. The constructor builds the deck items and subscribes to EVENT_FIRST.
 * CreateMultiplayerHosts and CreateMultiplayerHost replace the grid's children with host items and
 * set m_AllDecks to null, which switches the tap handler into host mode. Each item's GameObject
 * name is the key matched against the tapped collider's name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DeckSelection : IEventListener
{
	public static List<DecksInfo> m_AllDecks;
	private GameObject m_DeckSelectionPanel;
	/// <summary>
	/// Host entries in the same order as their items, looked up by name on tap.
	/// </summary>
	private List<DeckProperties> m_MultiplayerHosts = new List<DeckProperties>();

	public DeckSelection()
	{
		m_DeckSelectionPanel = (PVP_UIController.GetSharedInstance().m_PreloadedDecksPanel.transform.FindChild("UIGrid")).gameObject;

		{
			m_AllDecks = new List<DecksInfo>();

			Hashtable entities = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc131"])["entities"];

            foreach (string key in entities.Keys)
            {
            }
		}

		// We need to setup the deck selection
		for (int i = 0; i < m_AllDecks.Count; i++)
		{
			
			// Only decks with at most five ships, excluding exactly three, get an item, but
			// m_AllDecks keeps the rest, so a deck's list index need not match its grid position.
			if(m_AllDecks[i].numberofships <= 5 && m_AllDecks[i].numberofships != 3)
			{


                DeckProperties newdeck = new DeckProperties(m_AllDecks[i].label, m_AllDecks[i].numberofships, null);

				GameObject newDeckGO = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/DeckItem")) as GameObject;
				newDeckGO.transform.parent = m_DeckSelectionPanel.transform;
				newDeckGO.transform.localScale = Vector3.one;
				newDeckGO.transform.FindChild("PlayerName/Label").GetComponent<UILabel>().text = newdeck.name;
				newDeckGO.transform.FindChild("NumberOfShips/Label").GetComponent<UILabel>().text = "NUMBER OF SHIPS : " + newdeck.numShips;
				newDeckGO.name = m_AllDecks[i].code;
			}
		}

		// Setup some events we are interested in
		RegisterEvents();
	}

	public void CreateMultiplayerHosts(HostData[] hosts)
	{
		// Clear the decks we have already made up
		while (m_DeckSelectionPanel.transform.childCount > 0)
		{
			Transform DeckHolder = m_DeckSelectionPanel.transform.GetChild(0);
			// Unparenting drops childCount at once; Destroy only takes effect at the end of the
			// frame, so without this the loop would keep reading the same child.
			DeckHolder.parent = null;
			GameObject.Destroy(DeckHolder.gameObject);
		}

		if (m_AllDecks != null)
		{
			m_AllDecks.Clear();
		}
		m_AllDecks = null;

		m_MultiplayerHosts.Clear();

		// We need to setup the deck selection
		for (int i = 0; i < hosts.Length; i++)
		{
			GameObject newDeckGO = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/DeckItem")) as GameObject;
			newDeckGO.transform.parent = m_DeckSelectionPanel.transform;
			newDeckGO.transform.localScale = Vector3.one;
            DeckProperties newdeck = new DeckProperties(hosts[i].gameName, 0, hosts[i]);
            newDeckGO.transform.FindChild("PlayerName/Label").GetComponent<UILabel>().text = newdeck.name;
			newDeckGO.transform.FindChild("NumberOfShips/Label").GetComponent<UILabel>().text = "NUMBER OF SHIPS : " + newdeck.numShips;
			// If two hosts share a gameName, FindIndex in the tap handler returns the first, so
			// both items connect to that host.
			newDeckGO.name = hosts[i].gameName;

			m_MultiplayerHosts.Add(newdeck);
		}

		// Asks UIGrid to lay out the new children.
		m_DeckSelectionPanel.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Same as CreateMultiplayerHosts for a single host, but first shows the preloaded decks panel.
	/// </summary>
	public void CreateMultiplayerHost(HostData host)
	{
		PVP_UIController.GetSharedInstance().m_PreloadedDecksPanel.SetActive(true);

		// Clear the decks we have already made up
		while (m_DeckSelectionPanel.transform.childCount > 0)
		{
			Transform DeckHolder = m_DeckSelectionPanel.transform.GetChild(0);
			DeckHolder.parent = null;
			GameObject.Destroy(DeckHolder.gameObject);
		}

		if (m_AllDecks != null)
		{
			m_AllDecks.Clear();
		}
		m_AllDecks = null;

		m_MultiplayerHosts.Clear();

        // We need to setup the deck selection
		GameObject newDeckGO = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/DeckItem")) as GameObject;
		newDeckGO.transform.parent = m_DeckSelectionPanel.transform;
		newDeckGO.transform.localScale = Vector3.one;
		DeckProperties newdeck = new DeckProperties(host.gameName, 0, host);
		newDeckGO.transform.FindChild("PlayerName/Label").GetComponent<UILabel>().text = newdeck.name;
		newDeckGO.transform.FindChild("NumberOfShips/Label").GetComponent<UILabel>().text = "NUMBER OF SHIPS : " + newdeck.numShips;
		newDeckGO.name = host.gameName;

		m_MultiplayerHosts.Add(newdeck);

		m_DeckSelectionPanel.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Clears m_AllDecks without nulling it, then stops listening for taps.
	/// </summary>
	public void Destroy()
	{
		if (m_AllDecks != null)
		{
			m_AllDecks.Clear();
		}

		// Remove our listener callbacks
		UnRegisterEvents();
	}

	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
			case EventId.EVENT_FIRST:
                {
					// Taps count only on the deck selection screen while touch events are allowed;
					// data must unbox as a Vector2 screen point.
					if ((PVP_UIController.GetSharedInstance().GetState() == PVP_UIController.EUIState.DeckSelectionScreen) && PVP_UIController.m_RaiseTouchEvents)
                    {
                        RaycastHit hit;
                        // Every handled tap first hides the rank panel; a tap on Rank reopens it,
                        // so its activeSelf check passes and the text is refreshed.
                        PVP_UIController.GetSharedInstance().RankDetails.SetActive(false);
                        Ray ray = PVP_UIController.m_ptrUICamera.ScreenPointToRay((Vector2)data);       // We can throw away the z component
                        if (Physics.Raycast(ray, out hit, 1000.0f) && hit.collider != null)
                        {
							if (m_AllDecks != null)
							{
								// Deck mode: SetSelectedDeck receives the position in m_AllDecks,
								// not in the grid.
								int index = m_AllDecks.FindIndex(x => x.code == hit.collider.name);
								if ((index >= 0) && (index < m_AllDecks.Count))
								{
									AISelectMenuAction.SetSelectedDeck(index);
									PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
								}
							}
							else
							{
								// Host mode: connects to the host whose name matches the tapped
								// item.
								int index = m_MultiplayerHosts.FindIndex(x => x.name == hit.collider.name);
								if ((index >= 0) && (index < m_MultiplayerHosts.Count))
								{
									PVP_MainDriver.m_MultiplayerComponent.ConnectToHost(m_MultiplayerHosts[index].host);
								}
							}

							if (hit.collider.name == "Rank")
							{
								GameObject RankDetails = PVP_UIController.GetSharedInstance().RankDetails;
								 
								if (RankDetails.activeSelf == false)
								{
									RankDetails.SetActive(true);
									// Shows the current rank, a slash, then the Guilds entry for
									// CurrentGuild.
									RankDetails.transform.FindChild("Text_Probe").GetComponent<UILabel>().text = "" + PVP_MainDriver.GetSharedInstance().CurrentRank + "/" + PVP_MainDriver.GetSharedInstance().Guilds[PVP_MainDriver.GetSharedInstance().CurrentGuild];
								}

								PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
							}
                        }
                    }
				}
				break;
		}
	}
}
