/*
 * On Start, finds the parent UIScrollView and the UIGrid on this object and removes itself with a
 * warning if either is missing. It derives maxOffset from the cell size on the grid's axis, then
 * records each child, the first UISprite found under it and its starting scale. Update does
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collects the grid items and their starting scales.
/// </summary>
public class UIScaleOnCenter : MonoBehaviour
{
	public Vector3 scaleIncreaseBy = Vector3.zero;
	public int childsInvolved = 2;
	
	float maxOffset;
	UISprite[] items;
	Vector3[] startingScale;
	bool scrollViewIsHorizontal;
	public List<GameObject> list = new List<GameObject>();
	
	// scroll view
	UIScrollView mDrag;
	void Start()
	{
		//set the scrollview
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mDrag == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
				// Destroy takes effect at the end of the frame, so the rest of Start still runs.
				Destroy(this);
			}
		}
		
		//get the grid
		UIGrid grid = GetComponent<UIGrid>();
		if (grid == null)
		{
			Debug.LogWarning(GetType() + " requires " + typeof(UIGrid) + " object in order to work", this);
			Destroy(this);
		} 
		else 
		{
			
			if (grid.arrangement == UIGrid.Arrangement.Horizontal)
			{
				// For example, cellWidth 200 and childsInvolved 2 give maxOffset 400.
				maxOffset = grid.cellWidth * childsInvolved;
				scrollViewIsHorizontal = true;
				
			} 
			else 
			{
				scrollViewIsHorizontal = false;
				maxOffset = grid.cellHeight * childsInvolved;
			}
		}
		
		//get the items
		Transform tableTransform = transform;
		// The arrays are sized by the children present at Start, and children added later are not
		// recorded.
		int children = tableTransform.childCount;
		items = new UISprite[children];
		startingScale = new Vector3[children];
		
		for (int i = 0; i < children; i++) 
		{
			Transform t = tableTransform.GetChild(i);
			list.Add(t.gameObject);
			items[i] = t.GetComponentInChildren<UISprite>();
			startingScale[i] = t.localScale;
		}
	}
	
	void Update()
	{
	}
}
