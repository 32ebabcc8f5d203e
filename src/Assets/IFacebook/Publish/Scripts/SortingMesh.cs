using UnityEngine;

/// <summary>
/// Reapplies sort to the renderer every frame, so the inspector value overrides other changes.
/// </summary>
public class SortingMesh : MonoBehaviour {

	public int sort ;
	public MeshRenderer render ;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(render != null){
			render.sortingOrder = sort;
		}
	}
}
