/*
 * Clears the attached Animator's "Show" flag at start, and again when OnAnimationDone is called,
 * then raises the hint-loop completed event.
 */
using System;
using UnityEngine;

public class HintLoopBehaviour : MonoBehaviour
{
	private	Animator	anim;
	
	public HintLoopBehaviour()
	{
	}
	
	void Start()
	{
		anim = this.GetComponent<Animator>();
		anim.SetBool("Show",false);
		
	}
	
	public void OnDownAnimationCompletion()
	{
		
		
	}
	
	public void OnUpAnimationCompletion()
	{
		
			
	}
	
	public void OnAnimationDone()
	{
		anim.SetBool("Show",false);
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_HINTLOOP_ANIMATION_COMPLETED);	
	}	
}
