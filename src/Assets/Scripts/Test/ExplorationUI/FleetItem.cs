/*
 * Wraps one friend entry in a fleet list. The constructor takes an already created item object and
 * activates and names it. It stores the friend's id and list index on the item's
 * FleetItemButtonAction component, and turns the invite button on or off from the shared my-fleet
 * flag. loadProfileImage is a coroutine that fills the item's image from a cached PNG on disk. On
 * a cache miss it downloads the image from the URL instead and writes it back through
 * SaveTextureToFile. ToCacheFileName builds the cache file name for both reading and writing, so
 * the two always use the same key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;



public class FleetItem
{
	private GameObject m_ptrFleetItem;
	private GameObject m_ptrDraggable;
	private GameObject m_ptrProfileImage;
	private GameObject m_ptrInviteButton;
	private string userid;
	public FleetItem(GameObject m_ptrDraggable,Vector3 position,FacebookUserInfo userFriendData, int index,GameObject _fleetItemObject)
	{

		m_ptrFleetItem = _fleetItemObject;
		m_ptrFleetItem.transform.localScale = Vector3.one;
		_fleetItemObject.SetActive (true);
		m_ptrFleetItem.name = userFriendData.name; 
		m_ptrInviteButton = m_ptrFleetItem.transform.FindChild ("InviteButton").gameObject;
		m_ptrFleetItem.GetComponent<FleetItemButtonAction>().id = userFriendData.id;
		m_ptrFleetItem.GetComponent<FleetItemButtonAction>().index = index;
		m_ptrProfileImage =	m_ptrFleetItem.transform.FindChild("Image").gameObject;

		// The cache key is the friend's name, not the id, so friends with the same name map to one
		// cache file.
		userid = userFriendData.name;
		
		if(ScreenResolution.g_bIsiPadResolution)
		{
			// On iPad resolution the row height is scaled to 0.8 and the width is kept.
			m_ptrFleetItem.transform.localScale = new Vector3(1f, 0.8f , 1f);
		}
		
		// In my-fleet mode the invite label and button are turned off and the name gets a "Captain
		// " prefix; otherwise both are turned on. Both paths reset the default colour to white and
		// call UpdateColor(true) to reapply it.
		if(UIController.GetSharedInstance().g_bIsMyFleet)
		{
			m_ptrInviteButton.transform.FindChild ("TextName").GetComponent<UILabel>().enabled = false; 
			m_ptrInviteButton.GetComponent<UIButton>().enabled = false;
			m_ptrInviteButton.GetComponent<UIButton>().defaultColor = Color.white;
			m_ptrInviteButton.GetComponent<UIButton>().UpdateColor(true);
			m_ptrFleetItem.transform.FindChild ("TextName").GetComponent<UILabel>().text = "Captain " + userFriendData.name;
		}
		else
		{
			m_ptrInviteButton.transform.FindChild ("TextName").GetComponent<UILabel>().enabled = true; 
			m_ptrInviteButton.GetComponent<UIButton>().enabled = true;
			m_ptrInviteButton.GetComponent<UIButton>().defaultColor = Color.white;
			m_ptrInviteButton.GetComponent<UIButton>().UpdateColor(true);
			m_ptrFleetItem.transform.FindChild ("TextName").GetComponent<UILabel>().text = userFriendData.name;
		}
	}
	public IEnumerator loadProfileImage(string url)
	{
		bool imageloaded = false;
		// A non-null texture counts as a cache hit and skips the download.
		Texture2D dp = Utility.LoadPNG (Utility.getDataPath () +"/Session/FacebookData/" + ToCacheFileName(userid) + ".png");
		
		if(dp)
		{
			imageloaded = true;
			m_ptrProfileImage.GetComponent<UITexture>().mainTexture= dp;
		}
		if(!imageloaded)
		{
			using(WWW www = new WWW(url))
			{	
				yield return www;	
				if(string.IsNullOrEmpty(www.error) && www.texture != null)
				{	
					
					// The item can be destroyed while the download is pending, so the coroutine
					// stops before touching it.
					if(m_ptrProfileImage == null){yield break;}
					m_ptrProfileImage.GetComponent<UITexture>().mainTexture= www.texture;
					
					// Only successful downloads are cached. A failed one leaves the image
					// unchanged, and the next call tries the URL again.
					SaveTextureToFile(www.texture,userid);
				}
				www.Dispose();
			}
		}
		yield return null;
		
	}
	public Sprite GetSprite(Texture2D tex)
	{
		
		Texture2D texture = tex;
		// The sprite covers the whole texture, pivots at its centre and uses 1 pixel per unit.
		Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f),1);
		// The sprite is set on a new scene object named "something", and that object is left in
		// the scene after the call returns.
		GameObject Gamebject = new GameObject();
		Gamebject.name = "something";
		Gamebject.AddComponent<SpriteRenderer>();
		Gamebject.GetComponent<SpriteRenderer>().sprite = newSprite;
		return Gamebject.GetComponent<SpriteRenderer>().sprite;
	}
	
	public void SaveTextureToFile(Texture2D texture, string Filename)
	{   
		if(!File.Exists(Utility.getDataPath() + "/Session/FacebookData/"))
		{
			Utility.checkDirectory(Utility.getDataPath() + "/Session/FacebookData/");
		}	
		byte[] bytes = texture.EncodeToPNG();       
		File.WriteAllBytes(Utility.getDataPath() + "/Session/FacebookData/" + ToCacheFileName(Filename) + ".png", bytes); 
	}

	/// <summary>
	/// Null or empty names are returned unchanged. Otherwise every character that is invalid in a
	/// file name, plus '/' and '\', becomes '_': "Ann/Bo" becomes "Ann_Bo".
	/// </summary>
	private static string ToCacheFileName(string name)
	{
		if(string.IsNullOrEmpty(name))
		{
			return name;
		}
		char[] invalid = Path.GetInvalidFileNameChars();
		char[] chars = name.ToCharArray();
		for(int i = 0; i < chars.Length; i++)
		{
			if(System.Array.IndexOf(invalid, chars[i]) >= 0 || chars[i] == '/' || chars[i] == '\\')
			{
				chars[i] = '_';
			}
		}
		return new string(chars);
	}
}
