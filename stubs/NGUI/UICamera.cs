// Stand-in for NGUI's UICamera, the part that turns a touch into messages to the touched object: a tap sends
// it OnPress(true), OnPress(false) and OnClick (so its UIButton runs its onClick list, once), a drag sends
// OnPress, OnDragStart, OnDrag, OnDragEnd. The host calls Tap and Drag for its typed commands.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>A touch as NGUI tracks it.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject current;
        public GameObject pressed;
    }

    /// <summary>The touch being handled while its messages are sent; null otherwise.</summary>
    public static MouseOrTouch currentTouch;
    /// <summary>The object last touched.</summary>
    public static GameObject hoveredObject;

    /// <summary>Sends the message to the object's components when the object is active.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    static MouseOrTouch Begin(GameObject go)
    {
        currentTouch = new MouseOrTouch { current = go, pressed = go };
        hoveredObject = go;
        return currentTouch;
    }

    static void End()
    {
        currentTouch = null;
    }

    /// <summary>A tap on the object: pressed, released, clicked.</summary>
    public static void Tap(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return;
        Begin(go);
        try
        {
            Notify(go, "OnPress", true);
            Notify(go, "OnPress", false);
            Notify(go, "OnClick", null);
        }
        finally
        {
            End();
        }
    }

    /// <summary>A drag that starts on the object and moves by delta (in pixels), then lets go: no click.</summary>
    public static void Drag(GameObject go, Vector2 delta)
    {
        if (go == null || !go.activeInHierarchy) return;
        MouseOrTouch touch = Begin(go);
        try
        {
            Notify(go, "OnPress", true);
            Notify(go, "OnDragStart", null);
            touch.delta = delta;
            touch.pos += delta;
            Notify(go, "OnDrag", delta);
            Notify(go, "OnDragEnd", null);
            Notify(go, "OnPress", false);
        }
        finally
        {
            End();
        }
    }
}
