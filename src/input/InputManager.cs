/*
 * Turns raw touches from TouchManager into game events, polled once per frame through Update. The
 * first touch drives a small state machine. BEGAN saves its start position and time, MOVED sorts
 * the drag into one of eight directions and may fire a swipe mid-drag, and ENDED fires a swipe,
 * tap or double tap and then resets. Two fingers moving together produce pinch data instead. With
 * the static multi-touch flag on, each of the first five touches also raises its own start and end
 * events, all sent through EventHandler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum SwipeDirection
{
	SWIPE_INVALID = 0,
	SWIPE_RIGHT,
	SWIPE_LEFT,
	SWIPE_TOP,
	SWIPE_BOTTOM,
	SWIPE_RIGHT_TOP,
	SWIPE_RIGHT_BOTTOM,
	SWIPE_LEFT_TOP,
	SWIPE_LEFT_BOTTOM
}

public class InputManager
{
	public const float SWIPE_DIAGONAL_RANGE		= 45.0f;
	public const float SWIPE_HORIZONTAL_RANGE	= 45.0f;
	public const float SWIPE_VERTICAL_RANGE 	= 45.0f;
	/// <summary>
	/// Distances are in the units TouchManager reports. A drag of 20 picks a direction, and a drag
	/// of 30 (SWIPE_TRIGGER_LENGTH) fires a swipe before the finger lifts.
	/// </summary>
	public const float SWIPE_MIN_LENGTH			= 20.0f;
	public static readonly float SWIPE_TRIGGER_LENGTH = InputManager.SWIPE_MIN_LENGTH + 10.0f;
	public Vector2 CurDist {
		get;protected set;
	}
	public Vector2 PrevDist {
		get;protected set;
	}
	public float TouchDelta {
		get;protected set;
	}
	public float SpeedTouch0 {
		get;protected set;
	}
	
	public float SpeedTouch1 {
		get;protected set;
	}
	public float HorizDelta {
		get;protected set;
	}
	private SwipeDirection m_swipeDirection;	
	private bool m_validSwipe;
	/// <summary>
	/// Holds a start position per touch index. Slot 0 belongs to the single-touch logic, and more
	/// slots are added as multi-touch indices begin.
	/// </summary>
	private List<Vector2> m_touchStartPos = new List<Vector2>();
	private float m_touchStartTime;
	private bool m_enabled = true;
	/// <summary>
	/// This flag is static, so one switch affects every InputManager. MiniGameManager turns it on
	/// and off.
	/// </summary>
	public static bool m_IsMultiTouchEnabled = false;
	public float VertDelta {
		get;protected set;
	}

	public bool enabled {
		get{ return m_enabled; }
		set{
			m_enabled = value;
		}
	}
	/*
	 * Constructor
	 */
	public InputManager()
	{
		m_swipeDirection = SwipeDirection.SWIPE_INVALID;
		m_validSwipe = false;
		m_touchStartPos.Add(Vector2.zero);
		m_touchStartTime = 0.0f;
	}

	/*
	 * Gets the swipe direction based on 2 consecutive touch points
	 */
	private SwipeDirection GetSwipeDirection( Vector2 touchStartPoint, Vector2 touchEndPoint )
	{
		// The drag angle is measured counter-clockwise from the positive x axis and mapped to
		// 0–360. It is then sorted into eight 45-degree sectors: right below 22.5 or from 337.5,
		// right-top from 22.5 to 67.5, top from 67.5 to 112.5, and so on around the circle. A drag
		// of (10, 10) gives 45 degrees, which is right-top. A drag of (0, -30) gives -90, shifted
		// to 270, which is bottom. A zero drag gives 0, which is right.
		Vector2 direction = touchEndPoint - touchStartPoint;

		// Caculate the angle between the direction vector and horizontal line
		float angle = (180.0f / Mathf.PI) * Mathf.Atan2( direction.y, direction.x );
		// Angle is between -180 to 180 degrees
		// Convert it into 360 degrees
		if( angle < 0.0f )
		{
			angle = 360.0f + angle;
		}
		SwipeDirection swipeDirection = SwipeDirection.SWIPE_INVALID;
		// Right
		if( angle < (0.0f + InputManager.SWIPE_HORIZONTAL_RANGE / 2.0f) || angle >= 360.0f - InputManager.SWIPE_HORIZONTAL_RANGE / 2.0f )
		{
			swipeDirection = SwipeDirection.SWIPE_RIGHT;
		}
		// Right - Top
		else if( angle < (0.0f + InputManager.SWIPE_HORIZONTAL_RANGE / 2.0f) + InputManager.SWIPE_DIAGONAL_RANGE && angle >= (0.0f + InputManager.SWIPE_HORIZONTAL_RANGE / 2.0f) )
		{
			swipeDirection = SwipeDirection.SWIPE_RIGHT_TOP;
		}
		// Top
		else if( angle < (90.0f + InputManager.SWIPE_VERTICAL_RANGE / 2.0f) && angle >= (90.0f - InputManager.SWIPE_VERTICAL_RANGE / 2.0f) )
		{
			swipeDirection = SwipeDirection.SWIPE_TOP;
		}
		// Left - Top
		else if( angle < (90.0f + InputManager.SWIPE_VERTICAL_RANGE / 2.0f) + InputManager.SWIPE_DIAGONAL_RANGE && angle >= (90.0f + InputManager.SWIPE_VERTICAL_RANGE / 2.0f) )
		{
			swipeDirection = SwipeDirection.SWIPE_LEFT_TOP;
		}
		// Left
		else if( angle < (180.0f + InputManager.SWIPE_HORIZONTAL_RANGE / 2.0f) && angle >= (180.0f - InputManager.SWIPE_HORIZONTAL_RANGE / 2.0f) )
		{
			swipeDirection = SwipeDirection.SWIPE_LEFT;
		}
		// Left - Bottom
		else if( angle < (180.0f + InputManager.SWIPE_HORIZONTAL_RANGE / 2.0f) + InputManager.SWIPE_DIAGONAL_RANGE && angle >= (180.0f + InputManager.SWIPE_HORIZONTAL_RANGE / 2.0f) )
		{
			swipeDirection = SwipeDirection.SWIPE_LEFT_BOTTOM;
		}
		// Bottom
		else if( angle < (270.0f + InputManager.SWIPE_VERTICAL_RANGE / 2.0f) && angle >= (270.0f - InputManager.SWIPE_VERTICAL_RANGE / 2.0f) )
		{
			swipeDirection = SwipeDirection.SWIPE_BOTTOM;
		}
		// Right - Bottom
		else if( angle < (270.0f + InputManager.SWIPE_VERTICAL_RANGE / 2.0f) + InputManager.SWIPE_DIAGONAL_RANGE && angle >= (270.0f + InputManager.SWIPE_VERTICAL_RANGE / 2.0f) )
		{
			swipeDirection = SwipeDirection.SWIPE_RIGHT_BOTTOM;
		}
		return swipeDirection;
	}
	
	/*
	 * Function to read the input provided by the user 
	 */
	public void Update()
	{
		if( !enabled )
		{
			return;
		}
		// TouchManager is refreshed first so the phase and position reads below see this frame's
		// touches.
		TouchManager.ProcessTouches();
		// Swipe processing
		
		float swipeMinLength = InputManager.SWIPE_MIN_LENGTH;
		float swipeTriggerLength = InputManager.SWIPE_TRIGGER_LENGTH;
		float maxSwipeTime = 1.0f;
		
		TouchPhaseEnum touch;
		TouchManager.GetTouchPhase( 0, out touch );
		switch ( touch ) 
		{
		case TouchPhaseEnum.BEGAN:

				Vector2 pos;				
				TouchManager.GetTouchPos( 0, out pos );
			
				// MOVED measures against this start position. ENDED uses it and the start time for
				// the tap distance and the one-second swipe limit.
				m_touchStartPos[0] = pos;
				
				EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_TOUCH_START, m_touchStartPos[0] );
				m_touchStartTime = Time.time;
			break;
		case TouchPhaseEnum.STATIONARY:
			// This event carries the start position, not the current one.
			EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_TOUCH_STATIONARY, m_touchStartPos[0] );
			break;
		case TouchPhaseEnum.MOVED:
			// With two touches active, single-touch handling would read out of range,
			// which is why the touch count is checked here.
			if (Input.touchCount == 1) {
				Vector2 touchCurEndPos;
				touchCurEndPos = new Vector2();
				TouchManager.GetTouchPos (0, out touchCurEndPos);

				Vector2 deltaDistance = touchCurEndPos - m_touchStartPos [0];
				// Compare the movement from the previous point
				if (m_swipeDirection == SwipeDirection.SWIPE_INVALID &&
					deltaDistance.magnitude >= swipeMinLength) // Length of the movement
				{
					// The direction is picked once per touch, on the first frame the drag reaches
					// 20. Once a direction change cancels the swipe, it stays cancelled until
					// ENDED resets the direction.
					m_swipeDirection = GetSwipeDirection (m_touchStartPos [0], touchCurEndPos);
					// The swipe is valid till the direction remains the same
					m_validSwipe = true;
				} else if (m_validSwipe && m_swipeDirection != GetSwipeDirection (m_touchStartPos [0], touchCurEndPos)) {
					// If the swipe direction changes 
					// Invalidate the previous and start a new swipe
					m_validSwipe = false;
				}
	
				// If the magnitude of swipe is more than the required threshold then fire the event based on the direction
				// This will fire the swipe event while the swipe is in progress without the user lifting the finger
				if (m_validSwipe && deltaDistance.magnitude >= swipeTriggerLength) {
					// Clearing the flag makes an in-progress swipe fire only once, and it also
					// stops ENDED from firing it again.
					m_validSwipe = false;
					Hashtable htSwipeData = new Hashtable ();
					htSwipeData.Add ("touchPoint", m_touchStartPos [0]);
					htSwipeData.Add ("swipeDirection", m_swipeDirection);				
					htSwipeData.Add ("swipeMagnitude", deltaDistance.magnitude);
					EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_TOUCH_SWIPE, htSwipeData);
				}
	
				Hashtable htMovingData = new Hashtable ();
				htMovingData.Add ("touchPos", touchCurEndPos);
				htMovingData.Add ("touchPoint", m_touchStartPos [0]);
				htMovingData.Add ("deltaPos", deltaDistance);
				htMovingData.Add ("swipeDirection", m_swipeDirection);
				// Movements shorter than 12 from the start point raise no moving event.
				if (deltaDistance.magnitude >= 12f) {
					EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_TOUCH_MOVING, htMovingData);
				}
			}
			else if (Input.touchCount == 2)
			{
				// Pinch-zoom
				Vector2 curPos0;
				Vector2 curPos1;

				Vector2 lastTouchDelta0;
				Vector2 lastTouchDelta1;

				lastTouchDelta0 = new Vector2();
				lastTouchDelta1 = new Vector2();

				curPos0 = new Vector2();
				curPos1 = new Vector2();

				TouchManager.GetTouchPos (0, out curPos0);
				TouchManager.GetTouchPos (1, out curPos1);

				TouchManager.GetTouchDeltaPos (0, out lastTouchDelta0);
				TouchManager.GetTouchDeltaPos (1, out lastTouchDelta1);

				CurDist = curPos0 - curPos1;
				// PrevDist rebuilds last frame's finger separation by subtracting each finger's
				// delta. Fingers at (0,0) and (100,0) that moved (-5,0) and (5,0) were at (5,0)
				// and (95,0). That gives a CurDist length of 100, a PrevDist length of 90 and a
				// TouchDelta of +10. A positive TouchDelta means the fingers spread apart, and a
				// negative one means they closed.
				PrevDist = (curPos0 - lastTouchDelta0) - (curPos1 - lastTouchDelta1);

				TouchDelta = CurDist.magnitude - PrevDist.magnitude;

				// Each speed is the finger's movement this frame divided by that touch's
				// deltaTime.
				SpeedTouch0 = lastTouchDelta0.magnitude / Input.GetTouch (0).deltaTime;
				SpeedTouch1 = lastTouchDelta1.magnitude / Input.GetTouch (1).deltaTime;

				Hashtable htDoubleTouchData = new Hashtable ();
				htDoubleTouchData.Add ("speedTouch0", SpeedTouch0);
				htDoubleTouchData.Add ("speedTouch1", SpeedTouch1);
				htDoubleTouchData.Add ("touchDelta", TouchDelta);


				EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_TOUCH_PINCH, htDoubleTouchData);
			}
			break;
		case TouchPhaseEnum.ENDED:
			Vector2 endPos;
				endPos = new Vector2();
				TouchManager.GetTouchPos (0, out endPos);
			EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_TOUCH_END, endPos );
			// A valid swipe is reported here only if the touch lasted at most one second, for
			// example one that reached 20 but not 30 before release. Otherwise, a release within
			// 20 of the start counts as a tap (EVENT_FIRST).
			float touchTime = Time.time - m_touchStartTime;
			// If touch time is less than maximum swipe time and the swipe is valid then fire a swipe event
			if (m_validSwipe && touchTime <= maxSwipeTime) {
				Hashtable htSwipeData = new Hashtable ();
				htSwipeData.Add ("touchPoint", m_touchStartPos [0]);
				htSwipeData.Add ("swipeDirection", m_swipeDirection);
				EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_TOUCH_SWIPE, htSwipeData);
			} else if ((endPos - m_touchStartPos[0]).magnitude < swipeMinLength) {
				EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_FIRST, endPos);
			}
				
			// Invalidate the swipe
			m_validSwipe = false;
			// The direction is reset so the next touch can pick a fresh one.
			m_swipeDirection = SwipeDirection.SWIPE_INVALID;
				
			// Process Double Tap
			if ((Input.touchCount == 1)) {
				// A double tap is reported only when one touch is present and its tapCount is 2.
				// Tap counts of 3 or more raise nothing.
				switch (Input.GetTouch(0).tapCount) {
				case 1:
					break;
				case 2:
					EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_TOUCH_DOUBLE_TAP, endPos );
					break;
				default:
					break;
				}
			}
			break;
		}
		// Multitouch
		if (m_IsMultiTouchEnabled) {
			// Only indices 0 to 4 are handled, and later touches are ignored.
			for (int i = 0; i < TouchManager.touchCount; i++) {
				if (i < 5) {
					TouchPhaseEnum multiTouch;
					TouchManager.GetTouchPhase (i, out multiTouch);
					switch (multiTouch) {
					case TouchPhaseEnum.BEGAN:
						// The list is grown to one slot beyond index i when i is its last index,
						// so that index i can be written.
						if (m_touchStartPos.Count - 1 == i) {
							m_touchStartPos.Add (Vector2.zero);
						}
						Hashtable htEventData = new Hashtable ();
						Vector2 touchMultiStartPos;
						TouchManager.GetTouchPos (i, out touchMultiStartPos);
						m_touchStartPos [i] = touchMultiStartPos;
						htEventData.Add ("pos", touchMultiStartPos);
						htEventData.Add ("index", i);
						EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_MULTITOUCH_START, htEventData);
						break;
					case TouchPhaseEnum.ENDED:
						Vector2 touchMultiEndPos;
						TouchManager.GetTouchPos (i, out touchMultiEndPos);
						Hashtable htEventData1 = new Hashtable ();
						htEventData1.Add ("pos", touchMultiEndPos);
						htEventData1.Add ("index", i);
						// The tap event gets the bare position, and the end event gets a table
						// with the position and index.
						EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_MULTITOUCH_TAP, touchMultiEndPos);
						EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_MULTITOUCH_END, htEventData1);
						break;
					}
				}
			}
		}
		// End Swipe Processing
	}
}
