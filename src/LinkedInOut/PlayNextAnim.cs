/*
 * When invoked, sets this object's Animation component clip to the named blink clip and starts
 * playing it.
 */
using UnityEngine;
	public class PlayNextAnim : MonoBehaviour  {
	    
        public void OnAnimationCompletion(){

            animation.clip = animation.GetClip("RedAlertBlink_Animation");
            animation.Play();
        }
	}
