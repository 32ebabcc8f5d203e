/*
 * Turns touch input into camera panning and tile taps, and keeps a set of flags in step with game
 * events. The shared EventHandler sends these events to Event_Handler_Callback after Start
 * registers this component; OnDestroy removes it again. A touch start records the finger and
 * transform positions, each moving event pans the transform relative to them, and Update clamps
 * the result to a fixed rectangle every frame. A tap (EVENT_FIRST) finds the tile under the finger
 * and, based on its type or state, triggers a panel event and highlights the tile with a
 * short-lived blinking overlay. The public static fields are shared with other classes, so changes
 * to them reach every user.
 */
using System;
using System.Collections;
using UnityEngine;

public class ViewDrag : MonoBehaviour, IEventListener
{
		/// <summary>
		/// Screen position of the finger at touch start. Together with camera_position it is the
		/// fixed anchor that every later moving event measures from.
		/// </summary>
		Vector3 hit_position = Vector3.zero;
		Vector3 current_position = Vector3.zero;
		/// <summary>
		/// Transform position at touch start. Pan offsets are added to this value, not to the
		/// current position, so errors from step to step do not build up during one drag.
		/// </summary>
		Vector3 camera_position = Vector3.zero;
		
		/// <summary>
		/// Inverted flag: a moving touch pans the camera only while this is false. Handlers set it
		/// true when panels, the minigame or hidden UI take over, and set it back to false on exit
		/// and close events.
		/// </summary>
		public static bool m_benabledrag  = false;
		public static bool m_bchknearPos = false;
		/// <summary>
		/// Set false at each touch start and true once a drag step moves the camera. EVENT_FIRST
		/// ignores the tap while it is true, so lifting a finger after a drag does not also count
		/// as a tile tap.
		/// </summary>
		bool m_bIsshipMoving;
	
		/// <summary>
		/// Horizontal pan limits in world units, shared by GetCameraPositionForDrag. Update repeats
		/// the same values as literals, so both places must be changed together.
		/// </summary>
		private const int xMax = 6000;
		private const int xMin = -5900;
		
		/// <summary>
		/// Vertical pan limits in world units, used by both GetCameraPositionForDrag and Update.
		/// </summary>
		private const float yMax = 1500;
		private const float yMin = -900;
	
		/// <summary>
		/// The edge tiles of the ship map. The moving handler turns their positions into screen
		/// positions without a null check, so all four must be assigned before the first drag step
		/// reaches that code.
		/// </summary>
		public static Tile m_TileTop = null;
		public static Tile m_TileBot = null;
		public static Tile m_TileLeft = null;
		public static Tile m_TileRight = null;
	
		private Vector3 savedCamPrevPos = new Vector3();
		/// <summary>
		/// True while taps and drags are blocked. It is only written through EnableTouch, which
		/// stores the opposite of its argument.
		/// </summary>
		public bool m_bDisableTouch = false;
		Timer timerDestroy = null;
		/// <summary>
		/// The tile highlighted most recently. A second click on the same tile toggles its
		/// highlight off instead of making a new one. Close events reset it to null so the next
		/// click highlights again.
		/// </summary>
		Tile m_ptrPreviousTileClicked = null;
		/// <summary>
		/// The current blinking overlay, kept so it can be destroyed before its six-second timer
		/// runs out.
		/// </summary>
		GameObject m_ptrPrevBlinkingTile = null;
		GameObject blinkingTile;
	
		/// <summary>
		/// Clamps each axis on its own and leaves z unchanged. For example, (7000, -1000, z)
		/// becomes (6000, -900, z), and a point already inside the range comes back unchanged.
		/// </summary>
		public static Vector3 GetCameraPositionForDrag(Vector3 camCurPos)
		{
			if(camCurPos.x > xMax){
				camCurPos.x =xMax;
			}
			else if(camCurPos.x < xMin){
				camCurPos.x =xMin;
			}
			if(camCurPos.y > yMax){
				camCurPos.y = yMax;
			}else if(camCurPos.y <yMin){
				camCurPos.y = yMin;
			}
			return camCurPos;
		}
		void Start(){
			RegisterEvents();
		}
		void OnDestroy(){
			UnRegisterEvents();
		}
		/// <summary>
		/// Clamps the transform into the pan rectangle every frame. This catches positions set by
		/// the drag handler and by any other code that moves this transform.
		/// </summary>
		void Update ()
		{
		Vector3 v = base.transform.position;
		if(base.transform.position.y > yMax)
		{
			base.transform.position = new Vector3(v.x,yMax,v.z);
			// v is read again after the y clamp because the x clamps build a new vector from v.
			// Otherwise an out-of-range y would come back. Example: (7000, 2000) becomes (7000,
			// 1500), then (6000, 1500).
			v = base.transform.position;
		}
		if(base.transform.position.y < yMin)
		{
			base.transform.position = new Vector3(v.x,yMin,v.z);
			v = base.transform.position;
		}
		if(base.transform.position.x < -5900)
		{
			base.transform.position = new Vector3(-5900,v.y, v.z);
		}
		if(base.transform.position.x > 6000)
		{
			base.transform.position = new Vector3(6000,v.y, v.z);
		}
		}
		
		void DisableNGUITouches(bool flag)
		{
		}
		
		/// <summary>
		/// Subscribes to the touch events and all the UI events this component reacts to.
		/// UnRegisterEvents must remove the same ids, so an id added here needs a matching removal
		/// there.
		/// </summary>
		public void RegisterEvents(){
			EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_START, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST,this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_MOVING,this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_END,this);
			
			EventHandler.SharedInstance().AddListener(EventId.EVENT_ENABLE_ROOMMOVE,this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMMOVE_START, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMMOVE_CLOSE,this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL,this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_CHALLENGE_EXIT,this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_TELEPORT_EXITCLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_MINIGAME_START, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_MINIGAME_EXITCLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_MAINMENU, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_EXPLORATIONEXIT_CLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_HIDE_UI_AND_GAME, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_CHALLENGE_COMPLETED, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_ASSIGNMENTPANEL, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_ASSIGNMENTSPANEL_EXIT, this);
			
			EventHandler.SharedInstance().AddListener(EventId.EVENT_PLAY_CONGRATULATION_ANIMATION, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_HUD_UPDATE_ANIMATION_COMPLETED, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_CONGRATULATION_ANIMATION_COMPLETED, this);
			
			EventHandler.SharedInstance().AddListener(EventId.EVENT_DISABLE_TOUCH, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_ENABLE_TOUCH, this);
			
			EventHandler.SharedInstance().AddListener(EventId.EVENT_GALLERY_CLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_ACHIEVEMENT_CLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERTRAINING_CLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_PLAY_VIDEO_ADS, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_VIDEO_STATUS_POPUP_REJECTED, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_VIDEO_STATUS_POPUP_ACCEPTED, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_ENABLE_EXPLORATION_PLANETS, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_VIPOFFICERSSCREEN_EXIT,this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_MENU_CLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_DISABLE_DRAGANDZOOM, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_ENABLE_DRAGANDZOOM, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ASSIGNMENT_CHEATCLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_SET_UI_PREVIOUSSTATE, this);
			
			EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_ROOMSCREENINFO, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_ROOMSCREENINFO_FORRESOURCE, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ROOMDESTRUCTION, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_HOLODECK_ROOMCLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_EMPTYROOMPANEL_EXIT, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_RATE_APP, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMSCREEN_INFO_EXIT, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_UPGRADEPANEL_CLOSE, this);

			EventHandler.SharedInstance().AddListener(EventId.EVENT_STORE_EXIT, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_TRAINOFFICER_CLICK, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_QUIT_GAME_POPUP_NO, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_STATICROOM_CLOSE, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_CONSTRUCTIONPANEL_CLOSE, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_UPGRADEPANEL_CLOSE, this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_REPAIRINGPANEL_CLOSE, this);

		}
		
		/// <summary>
		/// Mirrors RegisterEvents. OnDestroy calls it so the shared EventHandler stops holding a
		/// destroyed component.
		/// </summary>
		public void UnRegisterEvents(){
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_START, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST,this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_MOVING,this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_END,this);
			
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ENABLE_ROOMMOVE,this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMMOVE_START, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMMOVE_CLOSE,this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL,this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CHALLENGE_EXIT,this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TELEPORT_EXITCLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MINIGAME_START, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MINIGAME_EXITCLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_MAINMENU, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_EXPLORATIONEXIT_CLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HIDE_UI_AND_GAME, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CHALLENGE_COMPLETED, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_ASSIGNMENTPANEL, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ASSIGNMENTSPANEL_EXIT, this);
			 
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PLAY_CONGRATULATION_ANIMATION, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HUD_UPDATE_ANIMATION_COMPLETED, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CONGRATULATION_ANIMATION_COMPLETED, this);
			
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DISABLE_TOUCH, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ENABLE_TOUCH, this);
			
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_GALLERY_CLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERTRAINING_CLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ACHIEVEMENT_CLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PLAY_VIDEO_ADS, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIDEO_STATUS_POPUP_REJECTED, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIDEO_STATUS_POPUP_ACCEPTED, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ENABLE_EXPLORATION_PLANETS, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIPOFFICERSSCREEN_EXIT,this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MENU_CLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DISABLE_DRAGANDZOOM, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ENABLE_DRAGANDZOOM, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ASSIGNMENT_CHEATCLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SET_UI_PREVIOUSSTATE, this);
			
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_ROOMSCREENINFO, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_ROOMSCREENINFO_FORRESOURCE, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ROOMDESTRUCTION, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HOLODECK_ROOMCLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_EMPTYROOMPANEL_EXIT, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_RATE_APP, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMSCREEN_INFO_EXIT, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UPGRADEPANEL_CLOSE, this);

			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_STORE_EXIT, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TRAINOFFICER_CLICK, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_QUIT_GAME_POPUP_NO, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_STATICROOM_CLOSE, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CONSTRUCTIONPANEL_CLOSE, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UPGRADEPANEL_CLOSE, this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REPAIRINGPANEL_CLOSE, this);
		}
		
		/// <summary>
		/// Maps the argument to its opposite on m_bDisableTouch: EnableTouch(false) blocks drags
		/// and taps, and EnableTouch(true) allows them again.
		/// </summary>
		void EnableTouch (bool flag)
		{
			if(flag == true){
				m_bDisableTouch = false;
			}else{
				m_bDisableTouch = true;
			}
		}
		
		/// <summary>
		/// Central dispatcher. Most cases only flip m_bDisableTouch and m_benabledrag. The two
		/// touch cases do the actual pan and tap work. Several cases first check
		/// MainDriver.g_bIsShipTutorialRunning so that tutorial-driven input states are left alone.
		/// </summary>
		public void Event_Handler_Callback(EventId type, object data){
			switch(type)
			{
				case EventId.EVENT_DISABLE_TOUCH:
				{
					EnableTouch(false);
				}
				break;
			case EventId.EVENT_ENABLE_TOUCH:
				{
					EnableTouch(true);
				}
				break;
				case EventId.EVENT_TOUCH_START:
				{
					// Each new touch starts out counted as a tap, and the double-touch flag is
					// cleared so a previous pinch does not block this drag.
					m_bIsshipMoving = false;
					Zoom.g_bIsDoubleTouch = false;
					
				// Captures the drag anchor. Every later EVENT_TOUCH_MOVING computes its offset
				// from these two values.
				hit_position = Input.mousePosition;
				camera_position = transform.position;
				}
				break;
			case EventId.EVENT_SHOW_EXPLORATIONMAPPANEL:
			{
				// Drag is blocked while the exploration map panel is open, unless
				// MainMenuAction.getLCARSFlag() returns false, in which case the flag is set back
				// to false.
				if(!MainMenuAction.getLCARSFlag())
				{
					m_benabledrag = true;
				}
				else{
					m_benabledrag = false;
				}
			}
				break;
			case EventId.EVENT_MINIGAME_START:
			case EventId.EVENT_DISABLE_DRAGANDZOOM:
			case EventId.EVENT_HIDE_UI_AND_GAME:
			{
				m_benabledrag = true;
			}
				break;
				
			case EventId.EVENT_PLAY_CONGRATULATION_ANIMATION:
			{
				// Also blocks touch; it stays blocked until
				// EVENT_CONGRATULATION_ANIMATION_COMPLETED or EVENT_HUD_UPDATE_ANIMATION_COMPLETED
				// calls EnableTouch(true).
				UIController.GetSharedInstance().DisableCollidersforTiles(false);
				
				EnableTouch(false);
			}
				break;
				
			case EventId.EVENT_OFFICERTRAINING_CLICK:
			case EventId.EVENT_PLAY_VIDEO_ADS:
			case EventId.EVENT_SHOW_RATE_APP:
			case EventId.EVENT_ACHIEVEMENT_CLICK:
			case EventId.EVENT_HOLODECK_ROOMCLICK:
			case EventId.EVENT_MENU_CLICK:
			case EventId.EVENT_ASSIGNMENT_INITIATE_PANEL_ENABLE:
			{
				// Opening these screens blocks ship touches, except during the ship tutorial,
				// which controls input itself.
				if(!MainDriver.g_bIsShipTutorialRunning)
				{
					EnableTouch(false);
				}
			}
				break;
				
			case EventId.EVENT_VIDEO_STATUS_POPUP_ACCEPTED:
			case EventId.EVENT_CONGRATULATION_ANIMATION_COMPLETED:
			{
				EnableTouch(true);
			}
				break;
				
			case EventId.EVENT_VIDEO_STATUS_POPUP_REJECTED:
			{
				EnableTouch(true);
				// Rejecting the video popup also raises EVENT_ENABLE_DRAGANDZOOM, which this
				// component listens for as well, so the drag flag is cleared through that case.
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);
			}
				break;
				
			case EventId.EVENT_GALLERY_CLICK:
			{
				// CancelInvoke stops every pending Invoke call on this MonoBehaviour before touch
				// is blocked for the gallery.
				CancelInvoke();
				EnableTouch(false);
			}
				break;
				
			case EventId.EVENT_SHOW_ROOMSCREENINFO_FORRESOURCE:
			case EventId.EVENT_SHOW_ROOMSCREENINFO:
			case EventId.EVENT_SHOW_ASSIGNMENTPANEL:
			{
				// Panels that show room or assignment details block both dragging and tapping
				// while they are open.
				m_benabledrag = true;
				EnableTouch (false);
			}
				break;
				
			case EventId.EVENT_TRAINOFFICER_CLICK:
			case EventId.EVENT_HUD_UPDATE_ANIMATION_COMPLETED:
			{
				EnableTouch(true);
			}
				break;
				
			case EventId.EVENT_VIPOFFICERSSCREEN_EXIT:
			case EventId.EVENT_EXPLORATIONEXIT_CLICK:
			case EventId.EVENT_ASSIGNMENTSPANEL_EXIT:
			case EventId.EVENT_INITIATE_ASSIGNMENT_CHEATCLICK:
			case EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK:
			case EventId.EVENT_ENABLE_DRAGANDZOOM:
			case EventId.EVENT_INITIATE_ROOMDESTRUCTION:
			case EventId.EVENT_INITATE_ROOMUPGRADE:
			case EventId.EVENT_SET_UI_PREVIOUSSTATE:
			case EventId.EVENT_ENABLE_EXPLORATION_PLANETS:
			{
				// Returning from these screens turns dragging and touch back on, unless the ship
				// tutorial is running.
				if(!MainDriver.g_bIsShipTutorialRunning)
				{
					m_benabledrag = false;
					EnableTouch(true);
					DisableNGUITouches(false);
				}
				
			}
				break;
				
			case EventId.EVENT_CHALLENGE_EXIT:
			case EventId.EVENT_TELEPORT_EXITCLICK:
			case EventId.EVENT_MINIGAME_EXITCLICK:
			case EventId.EVENT_SHOW_MAINMENU:
			case EventId.EVENT_EMPTYROOMPANEL_EXIT:
			case EventId.EVENT_ROOMSCREEN_INFO_EXIT:
			case EventId.EVENT_STORE_EXIT:
			{
				// Touch and the drag flag are reset in every case here. Only the follow-up
				// EVENT_ENABLE_DRAGANDZOOM is skipped during the tutorial.
				EnableTouch(true);
				
				m_benabledrag = false;
				if(!MainDriver.g_bIsShipTutorialRunning)
				{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);
				}
			}
				break;
				
			case EventId.EVENT_ROOMMOVE_CLOSE:
			case EventId.EVENT_UPGRADEPANEL_CLOSE:
			case EventId.EVENT_REPAIRINGPANEL_CLOSE:
			case EventId.EVENT_CONSTRUCTIONPANEL_CLOSE:
			case EventId.EVENT_STATICROOM_CLOSE:
			{
				EnableTouch(true);
				
				m_benabledrag = false;
				// Closing a room panel removes any blinking highlight and forgets the last clicked
				// tile, so clicking that same tile again makes a new highlight instead of
				// toggling.
				if(!MainDriver.g_bIsShipTutorialRunning && !MainDriver.m_bisMiniGame)
				{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);
				}
				if(m_ptrPrevBlinkingTile != null)
				{
					Destroy(m_ptrPrevBlinkingTile);
				}
				m_ptrPreviousTileClicked = null;
			}
				break;
			case EventId.EVENT_QUIT_GAME_POPUP_NO:
			{
				// Touch comes back after the quit popup only once the intro mission is finished
				// and no tutorial is running. Otherwise the flags stay as they were.
				if(MainDriver.g_bIsIntroMissionFinished)
				{
					if(!MainDriver.g_bIsShipTutorialRunning)
					{
					EnableTouch(true);
						
					m_benabledrag = false;
					}
						
				}
			}
				break;
			case EventId.EVENT_CHALLENGE_COMPLETED:
				{
					// Acts only when a challenge is active. It switches back to ship view and asks
					// MainDriver to restore the camera.
					if(MainDriver.m_bisChallenge)
					{
					MainDriver.m_bisChallenge = false;
					MainDriver.m_bisShipView = true;
					m_benabledrag = false;
					FindObjectOfType<MainDriver>().ResetCameraToPreviousState();
					}
						
				}
				break;
			case EventId.EVENT_TOUCH_END:
				break;
		case EventId.EVENT_TOUCH_MOVING:
			{
				// A pinch (two or more touches), blocked touch, or a double touch flagged by Zoom
				// ends the step, so panning and zooming do not both move the camera.
				if(Input.touchCount >= 2 || m_bDisableTouch || Zoom.g_bIsDoubleTouch)
				{
					return;
				}
				
				// Panning is allowed only in the three UI states listed here. In any other state,
				// moving touches are ignored.
				if(UIController.GetSharedInstance().GetCurrentUIState()!= UIController.EUIState.ApplicationMenu &&
					UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.RoomMoveMenu &&
					UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.StaticRoomsMenu)
				{
					return;
				}
				
				// A drag moves the map out of its zoomed-out state back to normal, except during
				// the ship tutorial.
				if( Map.GetSharedInstance().m_state == Map.MMState.MAP_ZOOMOUT && !MainDriver.g_bIsShipTutorialRunning){
					Map.GetSharedInstance().m_state = Map.MMState.MAP_NORMAL;
				}
				
				current_position = Input.mousePosition;
				// The offset is measured in world space and negated, so the scene follows the
				// finger. If the finger moves +100 world units in x from the touch start, ptrPos.x
				// is camera_position.x - 100.
				Vector3 distance = Camera.main.ScreenToWorldPoint(current_position) - Camera.main.ScreenToWorldPoint(hit_position);
			
				distance = distance * -1;
				Vector3 ptrPos = camera_position + distance;
				
   				// The event data must be a Hashtable holding an int under "swipeDirection"; any
   				// other payload makes these casts throw.
   				Hashtable swipeData = (Hashtable)data;
				
   				SwipeDirection swipedir = (SwipeDirection)(int)swipeData["swipeDirection"];
				
				Vector3 posScreenBot = Camera.main.WorldToScreenPoint(m_TileBot.getPosition());
				Vector3 posScreenTop = Camera.main.WorldToScreenPoint(m_TileTop.getPosition());
				Vector3 posScreenLeft = Camera.main.WorldToScreenPoint(m_TileLeft.getPosition());
				Vector3 posScreenRight = Camera.main.WorldToScreenPoint(m_TileRight.getPosition());
				
				float currentPFW;//22500
				float currentPFH;//13500
				
				// Both thresholds shrink as the camera zooms out. With orthographicSize 1500,
				// currentPFW is 15 and currentPFH is 9.
				currentPFW = 22500.0f/Camera.main.orthographicSize;
				currentPFH =13500.0f/Camera.main.orthographicSize;
				
				// Panning happens only while m_benabledrag is false and no minigame is running.
				if(m_benabledrag==false && MainDriver.m_bisMiniGame==false)
				{
				if(posScreenBot.y<= currentPFH && swipedir == SwipeDirection.SWIPE_TOP)
				{
					transform.position = new Vector3(transform.position.x,ptrPos.y,transform.position.z);
				}
				else if(posScreenTop.y>(Screen.height- currentPFW) && swipedir == SwipeDirection.SWIPE_BOTTOM)
				{
					transform.position = new Vector3(transform.position.x,ptrPos.y,transform.position.z);
				}
				else if(posScreenLeft.x < 0 && swipedir == SwipeDirection.SWIPE_RIGHT)
				{
					transform.position = new Vector3(ptrPos.x,transform.position.y,transform.position.z);
				}
				else if(posScreenRight.x > Screen.width && swipedir == SwipeDirection.SWIPE_LEFT)
				{
					transform.position = new Vector3(ptrPos.x,transform.position.y,transform.position.z);
				}
				//---------------for diagonal swipe-----------
				else if(posScreenLeft.x < 0 && posScreenBot.y<= currentPFH && swipedir == SwipeDirection.SWIPE_RIGHT_TOP)
				{
					transform.position = new Vector3(ptrPos.x,ptrPos.y,transform.position.z);
				}
				else if(posScreenRight.x > Screen.width && posScreenBot.y<= currentPFH && swipedir == SwipeDirection.SWIPE_LEFT_TOP)
				{
					transform.position = new Vector3(ptrPos.x,ptrPos.y,transform.position.z);
				}
				else if(posScreenLeft.x < 0 && posScreenTop.y>(Screen.height- currentPFW) && swipedir == SwipeDirection.SWIPE_RIGHT_BOTTOM)
				{
					transform.position = new Vector3(ptrPos.x,ptrPos.y,transform.position.z);
				}
				else if(posScreenRight.x > Screen.width && posScreenTop.y>(Screen.height- currentPFW) && swipedir == SwipeDirection.SWIPE_LEFT_BOTTOM)
				{
					transform.position = new Vector3(ptrPos.x,ptrPos.y,transform.position.z);
					
				}
				//---------------for diagonal swipe end -----------
				transform.position = ptrPos;
				m_bIsshipMoving = true;
				}
   			}
			break;
		case EventId.EVENT_FIRST:
				{
					// Tap guards in order: blocked touch, then the MainMenuAction dummy or LCARS
					// progress states, then a tap that was really a drag or a main camera whose
					// culling mask is exactly 1.
					if(m_bDisableTouch)
					{
						return;
					}
					if(MainMenuAction.g_bisDummy || MainMenuAction.getLCARProgressStatus()){ return;}
					if(!m_bIsshipMoving && UIController.camera_main.cullingMask != 1)
					{
						// Converts the screen point to a map tile. A tap that hits no tile does
						// nothing.
						Tile ptrTile = Map.GetTilePtrForTouch(Input.mousePosition);
						if( ptrTile != null)
						{
							Debug.Log("Row: "+ptrTile.getRow()+" Col: "+ptrTile.getCol());
							
							if(ptrTile.m_eTileState==Tile.ETileState.Walkable)
							{
							// An empty walkable tile opens the empty-room flow, or, while room
							// move is active, becomes the swap target. Nothing happens while the
							// screenshot popup is up.
							if(ptrTile.getTileType() == Tile.ETileType.Empty)
							{
								if(!MainMenuAction.g_bscreenshotPopupenable)
								{
									if(!Map.g_benableRoomMove)
									{
										SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1.0f, false, 1, -1);
										EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK,ptrTile);
									}
									else
									{
										EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SWAPTILE_AFTER_EMPTYTILE_CLICK, ptrTile);
									}
								}
							}
							else if(ptrTile.getTileType() == Tile.ETileType.Expand )
							{
								if(!Map.g_benableRoomMove)
								{
									if(!MainMenuAction.g_bscreenshotPopupenable)
										EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_POPUP_SHOW);
								}
							}
							else if(ptrTile.getTileType() == Tile.ETileType.BridgeRoom || ptrTile.getTileType() == Tile.ETileType.ConferenceRoom
							|| ptrTile.getTileType() == Tile.ETileType.Teleporting || ptrTile.getTileType() == Tile.ETileType.ShuttleBay
							|| ptrTile.getTileType() == Tile.ETileType.EngineeringRoom || ptrTile.getTileType() == Tile.ETileType.SickBay
							|| ptrTile.getTileType() == Tile.ETileType.CrewQuarter)
							{
									if(!Map.g_benableRoomMove)
									{
											Hashtable roomdata = new Hashtable();
											// The room name sent with the event is the enum
											// member's name, for example "SickBay".
											string roomname = ptrTile.getTileType().ToString();
											roomdata.Add("roomName", roomname);
											EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_STATICROOM_CLICK,roomdata);
											GenerateBlinkingTileForRooms(ptrTile);
									}
							}
						}
						else
						{
							if(ptrTile.getTileState() == Tile.ETileState.Occupied || 
							ptrTile.getTileState() == Tile.ETileState.ResourceAssign)
							{
								if(!Map.g_benableRoomMove)
								{
									// The room code read from the tile's frame name picks the
									// branch: two codes open officer training and a third opens
									// the holodeck.
									if(Map.GetRoomCodefromOTFrameName(ptrTile).Equals("o1921") ||
									Map.GetRoomCodefromOTFrameName(ptrTile).Equals("o1875"))
									{
									Hashtable trainDetails = new Hashtable();
									trainDetails.Add("tile", ptrTile);
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERTRAINING_CLICK,trainDetails);
									GenerateBlinkingTileForRooms(ptrTile);
									}
									else if(Map.GetRoomCodefromOTFrameName(ptrTile).Equals("o1925"))
									{
										SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Notification, 1.0f, false, 1, -1);
										OfficerStory OfficerStoryObj = OfficerStoryControl.SharedInstance().m_pszOfficerStories.Find(x => x.m_DestinationRoom == ptrTile);
										// If an officer story targets this tile, the handler
										// returns here, with no holodeck event, no highlight and
										// no touch block.
										if (OfficerStoryObj != null)
										{
											return;
										}
										else{
											EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HOLODECK_ROOMCLICK);
										}

										GenerateBlinkingTileForRooms(ptrTile);
										if(!MainDriver.g_bIsShipTutorialRunning)
										{
											EnableTouch(false);
										}
									}
									else
									{
									// A room that is not a ResourceRoom goes straight to room
									// move. A ResourceRoom goes to room move only when it is
									// already the clicked tile and shows no icon; otherwise its
									// resources are collected.
									ResourceRoom roomobj = ptrTile.m_ptrICurrentRoom as ResourceRoom;
									if(roomobj == null)
									{
										SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Notification, 1.0f, false, 1, -1);
										EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_ROOMMOVE,ptrTile);
										GenerateBlinkingTileForRooms(ptrTile);
										
									}
									else
									{
										if(Map.GetClickedTile() == ptrTile  && roomobj.m_ptrIcon == null)
										{
											SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Notification, 1.0f, false, 1, -1);
											EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_ROOMMOVE,ptrTile);
											GenerateBlinkingTileForRooms(ptrTile);
										}
										else
										{
											SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Notification, 1.0f, false, 1, -1);
											EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_COLLECT_RESOURCES,ptrTile);
											SessionManager.SharedInstance().AddPlacedObject(ptrTile);
										}
									}
									}
								}
								}
								else if(ptrTile.getTileState() == Tile.ETileState.Constructing )
								{
									if(!Map.g_benableRoomMove)
									{
									SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Notification, 1.0f, false, 1, -1);
									Hashtable details = new Hashtable();
									// Remaining construction time is cut down to whole units by
									// the int cast before it is sent to the panel, together with
									// the timer itself.
									details.Add("remainTime",(int)ptrTile.timeToconstruct.GetTimeRemaining());
									details.Add("timer",ptrTile.timeToconstruct);
									details.Add("tile", ptrTile);
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_CONSTRUCTIONPANEL,details);
									GenerateBlinkingTileForRooms(ptrTile);
									}
								}
								else if(ptrTile.getTileState() == Tile.ETileState.UnderTraining)
								{
									if(!Map.g_benableRoomMove)
									{
									SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Notification, 1.0f, false, 1, -1);
									Hashtable data1 = new Hashtable();
									data1.Add("tile", ptrTile);
									data1.Add("timer",ptrTile.timeTotrain );
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_ROOMTRAINPANEL,data1);
									GenerateBlinkingTileForRooms(ptrTile);
									}
								}
								else if(ptrTile.getTileState() == Tile.ETileState.TrainingCompleted)
								{
									if(!Map.g_benableRoomMove)
									{
									Hashtable trainingData = Map.GetSharedInstance().GetAvatarTrainingInfo(ptrTile.getAssignedAvatar().GetOfficerInfo().code);
									bool bisprem = false;
									// Premium is true only for the "o1921" room code. The key is
									// set whether or not the training info already holds it, so
									// earlier values are overwritten.
									if(ptrTile.m_RoomData.roomCode == "o1921")
									{
										bisprem = true;
									}
									else
									{
										bisprem = false;
									}
									if(!trainingData.ContainsKey("Premium"))
									{
										trainingData.Add("Premium",bisprem);
									}
									else
									{
										trainingData["Premium"] = bisprem;
									}
									// Removes the training icon from the room before the
									// completion panel opens, so the icon does not stay over the
									// finished room.
									UnityEngine.GameObject.Destroy(ptrTile.m_pGameObjectPtr.transform.FindChild("Room/TrainingIcon(Clone)").gameObject);
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_AVATARTRAINCOMPLETED,trainingData);
									GenerateBlinkingTileForRooms(ptrTile);
									}
								}
								else if(ptrTile.getTileState() == Tile.ETileState.Upgrading )
								{
									if(!Map.g_benableRoomMove)
									{
									SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Notification, 1.0f, false, 1, -1);
									Hashtable data1 = new Hashtable();
									data1.Add("tile", ptrTile);
									data1.Add("timer",ptrTile.timeToupgrade );
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_ROOMUPGRADEPANEL,data1);
									GenerateBlinkingTileForRooms(ptrTile);
									}
								}
								else if(ptrTile.getTileState() == Tile.ETileState.Damaged )
								{
									if(!Map.g_benableRoomMove)
									{
									SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Notification, 1.0f, false, 1, -1);
									Hashtable data1 = new Hashtable();
									data1.Add("tile", ptrTile);
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_ROOMDAMAGEDPANEL,data1);
									GenerateBlinkingTileForRooms(ptrTile);
									}
								}
								else if(ptrTile.getTileState() == Tile.ETileState.Repairing )
								{
									if(!Map.g_benableRoomMove)
									{
									SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Notification, 1.0f, false, 1, -1);
									Hashtable data1 = new Hashtable();
									data1.Add("tile", ptrTile);
									data1.Add("timer",ptrTile.timeTorepair );
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_ROOMREPAIRINGPANEL,data1);
									GenerateBlinkingTileForRooms(ptrTile);
									}
								}
							}
						}
					}
				}
				break;
		}
		}
		/// <summary>
		/// Builds the blinking overlay. By default it sits at the tile's position nudged +0.003 in
		/// x, at z -48, at 1x1 size. The six static room types listed below use a fixed world
		/// position and a larger footprint instead.
		/// </summary>
		void GenerateBlinkingTile (Tile tileClicked)
		{
			int rows = 1;
			int cols = 1;
			
			blinkingTile = Utility.instantiateGameObjectFormBundle(null,"Common/Prefabs/GreyBlinkingTile");
			// The overlay is parented under the tile's "Room" child, so it is destroyed if the
			// room object is destroyed.
			blinkingTile.transform.parent = tileClicked.m_pGameObjectPtr.transform.FindChild("Room");
			blinkingTile.animation.Play();
			Vector3 newPos = tileClicked.m_pGameObjectPtr.transform.position;
			Vector3 newScale = blinkingTile.transform.localScale;
			float zDepth = -48.0f;
			newPos = new Vector3(newPos.x+0.003f,newPos.y,zDepth);
			if(tileClicked.getTileType() == Tile.ETileType.BridgeRoom)
			{
				rows = 2;cols = 2;
				newPos = new Vector3(1761,1340,zDepth);
			}
			else if(tileClicked.getTileType() == Tile.ETileType.ConferenceRoom)
			{
				rows = 2;cols = 1;
				newPos = new Vector3(1140,1281,zDepth);
			}
			else if(tileClicked.getTileType() == Tile.ETileType.Teleporting)
			{
				rows = 2;cols = 1;
				newPos = new Vector3(2304,1160,zDepth);
			}
			else if(tileClicked.getTileType() == Tile.ETileType.SickBay)
			{
				rows = 2;cols = 1;
				newPos = new Vector3(1763,318,zDepth);
			}
			else if(tileClicked.getTileType() == Tile.ETileType.EngineeringRoom)
			{
				rows = 2;cols = 5;
				newPos = new Vector3(-2177,-400,zDepth);
			}
			else if(tileClicked.getTileType() == Tile.ETileType.ShuttleBay)
			{
				rows = 4;cols = 4;
				newPos = new Vector3(-2714,-340,zDepth);
			}
			blinkingTile.transform.position = newPos;
			// rows multiplies x and cols multiplies y. For EngineeringRoom (2, 5) the width is
			// twice the padded base scale and the height five times the base. CrewQuarter and room
			// tiles keep 1x1.
			blinkingTile.transform.localScale = new Vector3((newScale.x+0.000111683f)*rows,newScale.y*cols,newScale.z);
			m_ptrPrevBlinkingTile = blinkingTile;
			// Unity destroys the overlay after 6 seconds. After that, m_ptrPrevBlinkingTile
			// compares equal to null.
			Destroy(blinkingTile,6);
		}
		/// <summary>
		/// Decides whether a click adds, replaces or removes the highlight. Nothing is highlighted
		/// while the ship tutorial runs.
		/// </summary>
		void GenerateBlinkingTileForRooms(Tile tileClicked)
		{
			if(MainDriver.g_bIsShipTutorialRunning)
			{
				return;
			}
			
			
			// A different tile always removes the old overlay first.
			if(m_ptrPreviousTileClicked != tileClicked)
			{
				if(m_ptrPrevBlinkingTile != null)
				{
					Destroy(m_ptrPrevBlinkingTile);
				}
				if(m_ptrPreviousTileClicked != null)
				{
					// Tiles of the same static room type count as one room. Clicking another tile
					// of it removes the overlay and returns without making a new one or updating
					// m_ptrPreviousTileClicked.
					if(m_ptrPreviousTileClicked.getTileType() == Tile.ETileType.BridgeRoom && tileClicked.getTileType() == Tile.ETileType.BridgeRoom)
					{
						return;
					}
					else if(m_ptrPreviousTileClicked.getTileType() == Tile.ETileType.ConferenceRoom && tileClicked.getTileType() == Tile.ETileType.ConferenceRoom)
					{
						return;
					}
					else if(m_ptrPreviousTileClicked.getTileType() == Tile.ETileType.Teleporting && tileClicked.getTileType() == Tile.ETileType.Teleporting)
					{
						return;
					}
					else if(m_ptrPreviousTileClicked.getTileType() == Tile.ETileType.SickBay && tileClicked.getTileType() == Tile.ETileType.SickBay)
					{
						return;
					}
					else if(m_ptrPreviousTileClicked.getTileType() == Tile.ETileType.EngineeringRoom && tileClicked.getTileType() == Tile.ETileType.EngineeringRoom)
					{
						return;
					}
					else if(m_ptrPreviousTileClicked.getTileType() == Tile.ETileType.ShuttleBay && tileClicked.getTileType() == Tile.ETileType.ShuttleBay)
					{
						return;
					}
				}
				
				GenerateBlinkingTile(tileClicked);
				m_ptrPreviousTileClicked = tileClicked;
			}
			else if(m_ptrPreviousTileClicked == tileClicked && m_ptrPrevBlinkingTile != null)
			{
				Destroy(m_ptrPrevBlinkingTile);
			}
			
		}
}
