/*
 * Loads a store item's artwork when its renderer comes into view and frees it again when it leaves
 * view. Both visibility handlers read an item code from the parent's "code" and "imageLinkCode"
 * labels, using the second when it is non-empty. They split the code on '-': the first part picks
 * the category and the second names assets in a bundle. OnBecameVisible waits frame by frame until
 * the matching asset bundle exists, then assigns a texture and sprite and sizes the UITexture.
 * OnBecameInvisible unloads the texture for every category except ships.
 */
using System;
using UnityEngine;
using System.Collections;

public class PVPStoreItemAction : MonoBehaviour
{
	/// <summary>
	/// Set true whenever the renderer becomes visible, and set false on leaving view only for
	/// non-ship categories.
	/// </summary>
	public bool isVisable;
	UITexture image;
	SpriteRenderer _spriterenderer;
	public string ShipCode;
	public string ShipParentName = "ScrollViewForShips";
	public bool ischild = true;
	/// <summary>
	/// Divisor applied to texture width and height when sizing the image; the ships branch
	/// overwrites it, and the card-pack branch uses whatever value it currently holds.
	/// </summary>
	float DIMENTION_OFFSET = 1.25f;

	void Start ()
	{
		// The UITexture is looked up only for child items.
		if(ischild)
		{
			image = GetComponent<UITexture>();
		}
		_spriterenderer = transform.GetComponent<SpriteRenderer>();
	}

	void OnBecameInvisible()
	{
	
		string code = transform.parent.transform.FindChild("code").GetComponent<UILabel>().text;
		string imageLinkCode = transform.parent.transform.FindChild("imageLinkCode").GetComponent<UILabel>().text;
		if(!String.IsNullOrEmpty(imageLinkCode))
		{
			code = imageLinkCode;
		}
		string[] splitArray = code.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
		
		// Ship textures stay loaded after leaving view; other categories drop theirs, so the
		// mainTexture == null checks in OnBecameVisible reload them next time.
		if(splitArray[0] != Const.PVP_SHIPS_CATEGORY_CODE)
		{	isVisable = false;
			if(image != null)
			{
				if(image.mainTexture != null) 
				Resources.UnloadAsset(image.mainTexture );
				image.mainTexture = null;
			}
			
		}
	}
	
	
	/// <summary>
	/// Unity runs this as a coroutine because it returns IEnumerator, which lets the bundle waits
	/// below span frames.
	/// </summary>
	IEnumerator OnBecameVisible()
	{	
		isVisable = true;
		string code = string.Empty;
		if(ischild)
		{	
			code = transform.parent.transform.FindChild("code").GetComponent<UILabel>().text;
			string imageLinkCode = transform.parent.transform.FindChild("imageLinkCode").GetComponent<UILabel>().text;
			if(!String.IsNullOrEmpty(imageLinkCode))
			{
				code = imageLinkCode;
			}
		}
		string[] splitArray = code.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
		if(splitArray.Length == 0)
			yield break;
		
		if(splitArray[0] == Const.PVP_SHIP_TICKET_CATEGORY_CODE && image.mainTexture == null)
		{	
			Texture2D texture=null;
			// Polls once per frame, and calls loadBundle only while no bundle load is already in
			// progress.
			while(BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO)==null)
			{
				if(BundleDownloader.isBundleLoading == false)
					BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, null);
				yield return null;
			}
			
			// Ticket items take their texture from the "_1" asset but their sprite from "_5".
			texture=Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, splitArray[1] + "_1");
			_spriterenderer.sprite =  Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, splitArray[1] + "_5", 0, 1);
			image.transform.localScale = Vector3.one;
			
			image.mainTexture = texture;
			if(texture != null )
			{	
				image.SetDimensions(texture.width , texture.height);
			}
			else
			{	
				Debug.Log("*************** Image not available ***************");
			}	
			yield return null;
		}
		else if(splitArray[0] == Const.PVP_SHIPS_CATEGORY_CODE && image.mainTexture == null)
		{	
			Texture2D texture=null;
			while(BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO)==null)
			{
				if(BundleDownloader.isBundleLoading == false)
					BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, null);
				yield return null;
			}
			
			texture=Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, splitArray[1] + "_5");
			_spriterenderer.sprite =  Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, splitArray[1] + "_5", 0, 1);
			image.transform.localScale = Vector3.one;
			
			image.mainTexture = texture;
			if(texture != null )
			{	DIMENTION_OFFSET = 0.35f;
				int width = (int)(texture.width/DIMENTION_OFFSET);
				int height = (int)(texture.height/DIMENTION_OFFSET);
				if(width < 160)
				{
					DIMENTION_OFFSET = 0.3f;
				}
				image.SetDimensions((int)(texture.width/DIMENTION_OFFSET), (int)(texture.height/DIMENTION_OFFSET));
			}
			else
			{	
				Debug.Log("*************** Image not available ***************");
			}	
			yield return null;
		}
		else if(splitArray[0] == Const.PVP_CARDSPACK_CATEGORY_CODE && image.mainTexture == null)
		{	
			Texture2D texture=null;
			while(BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO)==null)
			{
				if(BundleDownloader.isBundleLoading == false)
					BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, null);
				yield return null;
			}
			texture=Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, splitArray[1] + "_1");
			_spriterenderer.sprite =  Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, splitArray[1] + "_1", 0, 1);
			
			image.transform.localScale = Vector3.one;
			yield return null;
			// If the card-pack bundle has no texture, a fixed image from Resources is used
			// instead.
			if(texture == null)
			{
				texture = (Texture2D)Resources.Load("PVP/Images/StoreImages/o3668_1" , typeof(Texture2D));
			}
			image.mainTexture = texture;
			if(texture != null )
			{
				// With the initial divisor of 1.25, a 200x250 texture is sized to 160x200.
				image.SetDimensions((int)(texture.width/DIMENTION_OFFSET), (int)(texture.height/DIMENTION_OFFSET));
			}
			else
			{	
				Debug.Log("*************** Image not available ***************");
			}	
		}
	}
	
	void SetTexture(Texture2D texture)
	{
	}
}
