/*
 * A process-wide publish/subscribe hub. Listeners register per EventId, and TriggerEvent calls
 * each registered listener's callback synchronously with the event's data object. Before dispatch
 * it drops touch events while the loader screen, a popup, the screenshot popup or an in-app
 * purchase load is active. It also swallows one touch start after an interface button click.
 */
using System;
using System.Collections.Generic;

public interface IEventListener {
    void Event_Handler_Callback(EventId type, object data);
}

public class EventHandler {

    private List<IEventListener>[] eventListeners;
    private static EventHandler sharedInstance;

    private EventHandler () {

        // There is one listener list per event. An EventId whose int value is 517 or more would
        // index past this array.
        eventListeners = new List<IEventListener>[517];

        for (int i = 0; i < 517; i++) {
            eventListeners[i] = new List<IEventListener>();
        }
    }

    /// <summary>
    /// The instance is created lazily on first use and never replaced afterwards.
    /// </summary>
    public static EventHandler SharedInstance () {

        if (sharedInstance == null) {
            sharedInstance = new EventHandler();
        }

        return sharedInstance;
    }
    
    public void AddListener (EventId type, IEventListener newDelegate) {

        // A duplicate registration is ignored, so a listener is called at most once per event.
        if (eventListeners[(int)type].Contains(newDelegate)) {
            return;
        }

        eventListeners[(int)type].Add(newDelegate);
    }
    public void RemoveListener (EventId type, IEventListener newDelegate) {

        // Removing a listener that was never registered does nothing.
        eventListeners[(int)type].Remove(newDelegate);
    }

    public void TriggerEvent (EventId type) {

        TriggerEvent (type, null);
    }
    public void TriggerEvent (EventId type, object data) {

        if (MainDriver.GetSharedInstance().m_ptrLoaderUiRoot != null &&
            MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.activeSelf) {
            if (type == EventId.EVENT_TOUCH_START ||
                type == EventId.EVENT_TOUCH_STATIONARY ||
                type == EventId.EVENT_TOUCH_MOVING ||
                type == EventId.EVENT_TOUCH_END ||
                type == EventId.EVENT_TOUCH_SWIPE ||
                type == EventId.EVENT_TOUCH_DOUBLE_TAP ||
                type == EventId.EVENT_TOUCH_PINCH) {
                return;
            } 
        }


        // The back-button tutorial popup blocks only touch starts, and other touch events still
        // pass.
        if (PopUp.g_BackBtnTutorialPopupExists &&
            type == EventId.EVENT_TOUCH_START) {
            return;
        }
        // Restriction for touches after pop up is shown.
        if ((PopUp.g_PopupExists || MainMenuAction.g_bscreenshotPopupenable)) {
            if (type == EventId.EVENT_TOUCH_START || 
                type == EventId.EVENT_TOUCH_STATIONARY || 
                type == EventId.EVENT_TOUCH_MOVING || 
                type == EventId.EVENT_TOUCH_END || 
                type == EventId.EVENT_TOUCH_SWIPE || 
                type == EventId.EVENT_TOUCH_DOUBLE_TAP ||
                type == EventId.EVENT_TOUCH_PINCH) {
                return;
            }
        }
        // Restriction for touches while IAP loading
        if (MainDriver.GetSharedInstance().g_isIAPLoading)
        {
            if (type == EventId.EVENT_TOUCH_START ||
                type == EventId.EVENT_TOUCH_STATIONARY ||
                type == EventId.EVENT_TOUCH_MOVING ||
                type == EventId.EVENT_TOUCH_END ||
                type == EventId.EVENT_TOUCH_SWIPE ||
                type == EventId.EVENT_TOUCH_DOUBLE_TAP ||
                type == EventId.EVENT_TOUCH_PINCH)
            {
                return;
            }
        }

        // A pending button-click flag swallows the next touch start and is then cleared, so only
        // one start is dropped per click.
        if (type == EventId.EVENT_TOUCH_START && UIButton.g_IsNGUIButtonClicked) {
            UIButton.g_IsNGUIButtonClicked = false;
            return;
        }

        // The listeners are copied first so callbacks can add or remove listeners, including
        // themselves, without changing the list being iterated. A listener removed during dispatch
        // is still called for this event.
        List<IEventListener> allListeners = new List<IEventListener>();
        
        foreach (IEventListener listener in eventListeners[(int)type]) {
            
            allListeners.Add(listener);
        }

        for (int i = 0; i < allListeners.Count; i++) {

            allListeners[i].Event_Handler_Callback(type, data);
        }

        allListeners.Clear();
        allListeners = null;
    }
}
