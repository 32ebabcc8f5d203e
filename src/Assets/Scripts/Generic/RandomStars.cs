/*
 * Scatters random copies of star prefabs inside this object's sprite bounds, then runs two
 * self-restarting coroutines: one reshuffles which stars show and where, the other slides moving
 * objects across from left edge to right edge. Both use the edges computed once in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RandomStars : MonoBehaviour
{
	float leftconner;
	float rightconner;
	float upperconner;
	float lowerconner;
	
	SpriteRenderer sprite;

	public List<GameObject> Starts = new List<GameObject> ();
	public List<GameObject> MovingObjects = new List<GameObject>();
	public float ministars;
	public float maxstarts;
	public bool changepos;

	List<GameObject> createdstars = new List<GameObject>();
	
	[ContextMenu("run again")]
	// Use this for initialization
	public void Start ()
	{
		sprite = GetComponent<SpriteRenderer> ();

		Debug.Log (">>>>>>>>>>>>>>>>>>>>>>" + sprite.sprite.bounds.extents.x);
		
		// The edges are the sprite's half-extents around the local origin, so a sprite 4 units
		// wide gives -2 to 2.
		leftconner = -sprite.sprite.bounds.extents.x;
		rightconner = sprite.sprite.bounds.extents.x;
		upperconner = -sprite.sprite.bounds.extents.y;
		lowerconner = sprite.sprite.bounds.extents.y;
		

		// The prefabs themselves join the list, so EnableStars also toggles and moves them.
		createdstars.AddRange(Starts);

		CreateStars ();

		StartCoroutine (Moveobjects ());

	}

	void CreateStars ()
	{
		for (int i = 0; i<Random.Range(ministars,maxstarts); i++) {
			var obj = Instantiate(Starts[Random.Range(0,Starts.Count)]) as GameObject;
			Changepos(obj);
			createdstars.Add(obj);
		}

		if (changepos) {
			StartCoroutine(EnableStars());
		}
	}

	void Changepos(GameObject obj){
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3 (Random.Range (leftconner, rightconner),
		                                           Random.Range (upperconner, lowerconner),
		                                           transform.position.z);	
		obj.transform.localScale = Vector3.one/2f;
	}


	IEnumerator EnableStars(){
		if (createdstars.Count > 0) {
			
			createdstars = createdstars.OrderBy (x => System.Guid.NewGuid ()).ToList ();
			  
			for (int i = 0; i<Random.Range(createdstars.Count/2,createdstars.Count); i++) {
				createdstars[i].SetActive(true);
				Changepos(createdstars[i]);
			}
			
			// Because this loop runs last, every item from index Count/2 onward ends hidden,
			// including any just enabled above.
			for (int i = createdstars.Count/2; i<createdstars.Count; i++) {
				createdstars[i].SetActive(false);
			}
			
			// Integer Range excludes the max, so the wait is 3, 4 or 5 seconds; an empty list ends
			// the cycle.
			yield return new WaitForSeconds(Random.Range(3,6));
			
			StartCoroutine(EnableStars());
		}
	}


	IEnumerator Moveobjects(){
		if (MovingObjects.Count > 0) {
			MovingObjects=  MovingObjects.OrderBy (x => System.Guid.NewGuid ()).ToList ();
			
			for(int i = 0;i<MovingObjects.Count;i++){
				// Values run 0 to 9, so about 3 in 10 untweened objects start a slide on each
				// pass.
				int rand = Random.Range(0,10);
				var tween = MovingObjects[i].GetComponent<TweenPosition>();
				if(rand < 3 && tween == null){
				
					float Ypos = Random.Range(upperconner,lowerconner);
					// The object's own half-width pushes both ends outward, so it enters and
					// leaves fully off the sprite.
					float xpos = leftconner - MovingObjects[i].GetComponent<SpriteRenderer>().sprite.bounds.extents.x;
					
					TweenPosition t_pos = MovingObjects[i].AddComponent<TweenPosition>();

					t_pos.from = new Vector3(xpos,Ypos,transform.position.z);
					t_pos.to = new Vector3(rightconner + MovingObjects[i].GetComponent<SpriteRenderer>().sprite.bounds.extents.x,Ypos,transform.position.z);
					t_pos.PlayForward();
					t_pos.duration =Random.Range(18f,40f);
					
					// The callback is bound by method name, so renaming MovieObjectTOstarpos
					// breaks it.
					EventDelegate Eventclick = new EventDelegate(this,"MovieObjectTOstarpos");
					Eventclick.parameters[0].value = MovingObjects[i];
					t_pos.onFinished.Add(Eventclick);

				}
			}	

			yield return new WaitForSeconds(Random.Range(7,12));
			
			StartCoroutine(Moveobjects());
			        
		}
	}

	/// <summary>
	/// Removing the tween makes the object eligible for a new slide on a later pass.
	/// </summary>
	public void MovieObjectTOstarpos(GameObject obj){
		Destroy (obj.GetComponent<TweenPosition> ());
	}

}
