/*
 * While more than one object is listed, every intervalTime seconds hides them all, shuffles the
 * list by sorting on fresh GUIDs, and shows a random count of the first entries.
 */
using UnityEngine;
using System.Linq;
public class RandomObjects : MonoBehaviour{
	public System.Collections.Generic.List<GameObject> Objects = new System.Collections.Generic.List<GameObject>();
	public float intervalTime = 1f;
	public int MinObjects = 1;
	public int Maxobjects = 1;
	
	void Start(){
		StartCoroutine(RandomEnableObjects());
	}
	void OnEnable(){
		StartCoroutine(RandomEnableObjects());
	}
	 System.Collections.IEnumerator RandomEnableObjects(){
		while(Objects.Count > 1){
			yield return new WaitForSeconds(intervalTime);
		
		for(int i = 0 ; i < Objects.Count ; i++)
		{
			Objects[i].SetActive(false);
			
		}
		Objects =  Objects.OrderBy(x=>System.Guid.NewGuid()).ToList();
		// Range is drawn again at each loop test and its upper bound is excluded; with both
		// defaults at 1 it returns 1 every time.
		for(int i =0; i< Random.Range(MinObjects,Maxobjects);i++)
			Objects[i].SetActive(true);
		}
	}
	
}
