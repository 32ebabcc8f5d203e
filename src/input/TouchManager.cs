/*
 * The list is built once per frame however many callers ask. Each getter reads it by index and
 * returns false with a zeroed or NONE output for an index outside it. Real touches map Unity's
 * phases one to one. Without them, the left button gives at most one entry, with its delta taken
 * from the mouse position stored on the previous call.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Reads the touches once a frame (the mouse stands for the first touch where no touch is down)
 * and hands them to InputManager by index.
 */
public static class TouchManager
{
	struct TouchState
	{
		public TouchPhaseEnum phase;
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	static List<TouchState> s_touches = new List<TouchState>();
	static Vector2 s_lastMousePos;
	/// <summary>
	/// Starts at -1 so the first call always reads input.
	/// </summary>
	static int s_lastFrame = -1;

	public static int touchCount
	{
		get { return s_touches.Count; }
	}

	public static void ProcessTouches()
	{
		// Later calls in the same frame keep the list already built.
		if (s_lastFrame == Time.frameCount)
			return;
		s_lastFrame = Time.frameCount;
		s_touches.Clear();

		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				TouchState state = new TouchState();
				state.phase = ToPhase(touch.phase);
				state.position = touch.position;
				state.deltaPosition = touch.deltaPosition;
				s_touches.Add(state);
			}
			return;
		}

		Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		TouchState mouse = new TouchState();
		mouse.position = mousePos;
		// Movement since the last frame the mouse was processed.
		mouse.deltaPosition = mousePos - s_lastMousePos;
		if (Input.GetMouseButtonDown(0))
		{
			mouse.phase = TouchPhaseEnum.BEGAN;
			// A fresh press reports no movement, so the pointer's jump to the click point is not a
			// drag.
			mouse.deltaPosition = Vector2.zero;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			mouse.phase = TouchPhaseEnum.ENDED;
		}
		else if (Input.GetMouseButton(0))
		{
			mouse.phase = mouse.deltaPosition.sqrMagnitude > 0f ? TouchPhaseEnum.MOVED : TouchPhaseEnum.STATIONARY;
		}
		else
		{
			mouse.phase = TouchPhaseEnum.NONE;
		}
		s_lastMousePos = mousePos;
		// An idle mouse adds nothing, so touchCount stays 0.
		if (mouse.phase != TouchPhaseEnum.NONE)
			s_touches.Add(mouse);
	}

	static TouchPhaseEnum ToPhase(TouchPhase phase)
	{
		switch (phase)
		{
			case TouchPhase.Began: return TouchPhaseEnum.BEGAN;
			case TouchPhase.Moved: return TouchPhaseEnum.MOVED;
			case TouchPhase.Stationary: return TouchPhaseEnum.STATIONARY;
			// Ended, Canceled and any other phase all report ENDED.
			default: return TouchPhaseEnum.ENDED;
		}
	}

	public static bool GetTouchPhase(int index, out TouchPhaseEnum phase)
	{
		if (index < 0 || index >= s_touches.Count)
		{
			phase = TouchPhaseEnum.NONE;
			return false;
		}
		phase = s_touches[index].phase;
		return true;
	}

	public static bool GetTouchPos(int index, out Vector2 pos)
	{
		if (index < 0 || index >= s_touches.Count)
		{
			pos = Vector2.zero;
			return false;
		}
		pos = s_touches[index].position;
		return true;
	}

	public static bool GetTouchDeltaPos(int index, out Vector2 delta)
	{
		if (index < 0 || index >= s_touches.Count)
		{
			delta = Vector2.zero;
			return false;
		}
		delta = s_touches[index].deltaPosition;
		return true;
	}
}
