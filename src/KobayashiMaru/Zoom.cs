using UnityEngine;

// Pinch zoom of the ship view's camera: with two fingers down it zooms the orthographic camera it is on (between
// Const.MAX_ORTHO_SIZE / 4 and Const.MAX_ORTHO_SIZE_FOR_PINCH) and raises g_bIsDoubleTouch, which keeps ViewDrag
// from dragging; ViewDrag lowers it again at the next single touch.
public class Zoom : MonoBehaviour
{
	public static bool g_bIsDoubleTouch = false;

	private float m_fPreviousDistance = -1.0f;

	void Update()
	{
		if (Input.touchCount < 2)
		{
			m_fPreviousDistance = -1.0f;
			return;
		}
		g_bIsDoubleTouch = true;
		float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
		Camera zoomCamera = GetComponent<Camera>();
		if (m_fPreviousDistance > 0.0f && distance > 0.0f && zoomCamera != null)
		{
			float size = zoomCamera.orthographicSize * m_fPreviousDistance / distance;
			zoomCamera.orthographicSize = Mathf.Clamp(size, Const.MAX_ORTHO_SIZE / 4.0f, Const.MAX_ORTHO_SIZE_FOR_PINCH);
		}
		m_fPreviousDistance = distance;
	}
}
