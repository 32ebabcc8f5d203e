/*
 * One Shake is found in the scene or added on demand. startShaking records the object's local
 * position, LateUpdate then jitters the object around that position each frame, and stopShaking
 * puts it back.
 */
using UnityEngine;

// The screen shake of the challenge stories: while shaking, the main camera jitters around where it stood;
// stopping puts it back there.
public class Shake : MonoBehaviour
{
	private const float SHAKE_AMOUNT = 8.0f;

	private static Shake m_ptrSharedInstance = null;
	private bool m_bIsShaking = false;
	private Vector3 m_v3OriginalPosition;

	public static Shake getSharedInstance()
	{
		if (m_ptrSharedInstance == null)
		{
			m_ptrSharedInstance = Object.FindObjectOfType<Shake>();
		}
		if (m_ptrSharedInstance == null)
		{
			// With no Shake in the scene, one goes on the main camera, or on a new empty object
			// when there is no main camera.
			GameObject holder = Camera.main != null ? Camera.main.gameObject : new GameObject("Shake");
			m_ptrSharedInstance = holder.AddComponent<Shake>();
		}
		return m_ptrSharedInstance;
	}

	public void startShaking()
	{
		// A second start is ignored, so the jittered position never replaces the one recorded
		// first.
		if (m_bIsShaking)
		{
			return;
		}
		m_bIsShaking = true;
		m_v3OriginalPosition = transform.localPosition;
	}

	public void stopShaking()
	{
		if (!m_bIsShaking)
		{
			return;
		}
		m_bIsShaking = false;
		transform.localPosition = m_v3OriginalPosition;
	}

	void LateUpdate()
	{
		if (m_bIsShaking)
		{
			// Each x and y offset lies between -8 and 8 local units, and z stays put. Offsets
			// start from the recorded position each frame, so they never build up.
			Vector3 offset = new Vector3(Random.Range(-SHAKE_AMOUNT, SHAKE_AMOUNT), Random.Range(-SHAKE_AMOUNT, SHAKE_AMOUNT), 0.0f);
			transform.localPosition = m_v3OriginalPosition + offset;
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
