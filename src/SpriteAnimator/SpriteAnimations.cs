/*
 * Plays a looping flip-book on this object's SpriteRenderer, showing the next sprite every 0.1
 * seconds. If zRot has entries, it also sets the z rotation for each frame.
 */
using UnityEngine;

public class SpriteAnimations : MonoBehaviour 
{
	public Sprite [] SpriteImage;
	public int [] zRot;
	private SpriteRenderer sRenderer;
	private int m_iCounter;
	
	// Use this for initialization
	void Start () 
	{
		sRenderer = GetComponent<SpriteRenderer>();
		m_iCounter = 0;
		AnimateImage();
	}
	
	private void AnimateImage()
	{
		if (SpriteImage.Length==0)
			return;
		RotateReward();
		sRenderer.sprite = SpriteImage[m_iCounter];
		m_iCounter++;
		if (m_iCounter==(SpriteImage.Length))
		{
			m_iCounter = 0;
		}
		// The method re-schedules itself with Invoke, forming the frame loop. With 3 sprites the
		// index runs 0, 1, 2, 0, and so on.
		Invoke("AnimateImage",0.10f);
	}
	
	/*
	 * Sets the rotation for the given index.
	 */
	private void RotateReward()
	{
		// When zRot is used, it needs at least as many entries as SpriteImage, because the same
		// counter indexes both.
		if(zRot.Length > 0)
		{
			sRenderer.sprite = SpriteImage[m_iCounter];
			Vector3 rotation = transform.eulerAngles;
			rotation.z = zRot[m_iCounter];
			transform.eulerAngles = rotation;
		}
	}
}
