using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The fleet screen: the player's Facebook friends (my fleet) or the friends to invite, one FleetItem to a friend.
// UIController calls Init, then makes friendsLimitToCreate items under the grid; Start fills them in.
public class FleetScreenAction : MonoBehaviour
{
	public static List<int> userFBIdIndexes = new List<int>();
	public int friendsLimitToCreate = 0;

	private static FleetScreenAction m_ptrSharedInstance = null;
	private List<FacebookUserInfo> m_pszFriends = new List<FacebookUserInfo>();
	private List<FleetItem> m_pszFleetItems = new List<FleetItem>();
	private List<GameObject> m_pszFleetItemObjects = new List<GameObject>();

	public static FleetScreenAction getSharedInstance()
	{
		return m_ptrSharedInstance;
	}

	public void Init()
	{
		m_ptrSharedInstance = this;
		userFBIdIndexes.Clear();
		List<FacebookUserInfo> friends = UIController.GetSharedInstance().g_bIsMyFleet ? ST_FB.getInstance().g_FriendsData : ST_FB.getInstance().g_InvitableFriendsData;
		m_pszFriends = friends != null ? new List<FacebookUserInfo>(friends) : new List<FacebookUserInfo>();
		friendsLimitToCreate = m_pszFriends.Count;
	}

	void Start()
	{
		m_ptrSharedInstance = this;
		Transform grid = transform.FindChild("Menu_Center/DraggablePanel/Grid");
		GameObject draggable = transform.FindChild("Menu_Center/DraggablePanel").gameObject;
		int count = Mathf.Min(grid.childCount, m_pszFriends.Count);
		for (int i = 0; i < count; i++)
		{
			GameObject itemObject = grid.GetChild(i).gameObject;
			FleetItem item = new FleetItem(draggable, itemObject.transform.localPosition, m_pszFriends[i], i, itemObject);
			m_pszFleetItems.Add(item);
			m_pszFleetItemObjects.Add(itemObject);
			StartCoroutine(item.loadProfileImage("https://graph.facebook.com/" + m_pszFriends[i].id + "/picture?type=square"));
		}
		if (grid.GetComponent<UIGrid>() != null)
		{
			grid.GetComponent<UIGrid>().Reposition();
		}
	}

	// Clears the invitations chosen: every invite button back to white (FleetItemButtonAction turns chosen ones green).
	public void unSelectAllInvitedFriends()
	{
		foreach (int index in userFBIdIndexes)
		{
			if (index < 0 || index >= m_pszFleetItemObjects.Count || m_pszFleetItemObjects[index] == null)
			{
				continue;
			}
			UIButton inviteButton = m_pszFleetItemObjects[index].transform.FindChild("InviteButton").GetComponent<UIButton>();
			inviteButton.defaultColor = Color.white;
			inviteButton.UpdateColor(true);
		}
	}

	void OnDestroy()
	{
		if (m_ptrSharedInstance == this)
		{
			m_ptrSharedInstance = null;
		}
	}
}
