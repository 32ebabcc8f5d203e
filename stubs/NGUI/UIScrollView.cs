// Stand-in for NGUI's scrolling: UIScrollView moves its panel's content by dragging (the transform moves, the
// panel's clipOffset moves back, so the clip stays in place) and ResetPosition returns it to where it started;
// UIDragScrollView passes drags on its object to the scroll view; SpringPanel moves a panel to a target over
// frames, then calls onFinished; UICenterOnChild springs the panel so that a child sits at the clip's centre.
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    internal delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    // Called when a drag of the content ends.
    internal OnDragNotification onDragFinished;

    [SerializeField] Vector3 m_startPosition;
    [SerializeField] Vector2 m_startClipOffset;
    [SerializeField] bool m_startSaved;
    bool m_pressed;

    internal UIPanel panel { get { return gameObject.GetComponents<UIPanel>().FirstOrDefault(); } }

    void Awake() { SaveStart(); }

    void SaveStart()
    {
        if (m_startSaved) return;
        m_startSaved = true;
        m_startPosition = transform.localPosition;
        UIPanel p = panel;
        m_startClipOffset = p != null ? p.clipOffset : Vector2.zero;
    }

    /// <summary>Scrolls back to the start: the content where it was first placed, any spring stopped.</summary>
    public void ResetPosition()
    {
        SaveStart();
        SpringPanel sp = gameObject.GetComponents<SpringPanel>().FirstOrDefault();
        if (sp != null) sp.enabled = false;
        transform.localPosition = m_startPosition;
        UIPanel p = panel;
        if (p != null) p.clipOffset = m_startClipOffset;
    }

    /// <summary>Moves the content by that much, the clip region staying where it is on screen.</summary>
    internal void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
    }

    internal void Press(bool pressed)
    {
        if (!enabled) return;
        if (pressed)
        {
            m_pressed = true;
            SpringPanel sp = gameObject.GetComponents<SpringPanel>().FirstOrDefault();
            if (sp != null) sp.enabled = false;
            return;
        }
        if (!m_pressed) return;
        m_pressed = false;
        onDragFinished?.Invoke();
    }

    internal void Drag(Vector2 delta)
    {
        if (!enabled) return;
        Vector3 move = new Vector3(delta.x, delta.y, 0f);
        if (movement == Movement.Horizontal) move.y = 0f;
        else if (movement == Movement.Vertical) move.x = 0f;
        Vector3 s = transform.localScale;
        MoveRelative(new Vector3(move.x * Mathf.Abs(s.x), move.y * Mathf.Abs(s.y), 0f));
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    UIScrollView Find()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        return scrollView;
    }

    void OnPress(bool pressed)
    {
        UIScrollView sv = Find();
        if (sv != null && enabled) sv.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        UIScrollView sv = Find();
        if (sv != null && enabled) sv.Drag(delta);
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    /// <summary>Where the panel's transform is headed, in its parent's space.</summary>
    public Vector3 target;
    /// <summary>How quickly it closes in: the share of the way left covered in a second grows with it.</summary>
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        float dt = Time.deltaTime;
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * dt));
        bool arrived = (after - target).magnitude < 0.01f;
        if (arrived) after = target;
        Move(after - before);
        if (!arrived) return;
        enabled = false;
        onFinished?.Invoke();
    }

    void Move(Vector3 delta)
    {
        UIScrollView sv = gameObject.GetComponents<UIScrollView>().FirstOrDefault();
        if (sv != null)
        {
            sv.MoveRelative(delta);
            return;
        }
        transform.localPosition += delta;
        UIPanel p = gameObject.GetComponents<UIPanel>().FirstOrDefault();
        if (p != null) p.clipOffset -= new Vector2(delta.x, delta.y);
    }

    /// <summary>Stops the spring where the panel stands.</summary>
    public void CancelSpring() { enabled = false; }

    /// <summary>The panel's spring, made if missing, headed for that position.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponents<SpringPanel>().FirstOrDefault();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    /// <summary>Called when the panel has come to rest on the centred child.</summary>
    public SpringPanel.OnFinished onFinished;

    GameObject m_centered;
    UIScrollView m_scrollView;

    /// <summary>The child last centred.</summary>
    public GameObject centeredObject { get { return m_centered; } }

    void OnEnable()
    {
        UIScrollView sv = ScrollView();
        if (sv == null) return;
        sv.onDragFinished -= Recenter;
        sv.onDragFinished += Recenter;
    }

    void OnDisable()
    {
        if (m_scrollView != null) m_scrollView.onDragFinished -= Recenter;
    }

    UIScrollView ScrollView()
    {
        if (m_scrollView == null) m_scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        return m_scrollView;
    }

    /// <summary>Centres the active child nearest to the clip's centre.</summary>
    internal void Recenter()
    {
        UIScrollView sv = ScrollView();
        if (sv == null) return;
        Vector3 centre = ClipCentre(sv);
        Transform best = null;
        float bestDistance = float.MaxValue;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeInHierarchy) continue;
            float d = (sv.transform.InverseTransformPoint(child.position) - centre).sqrMagnitude;
            if (d < bestDistance)
            {
                bestDistance = d;
                best = child;
            }
        }
        if (best != null) CenterOn(best);
    }

    public void RecenterOnChild(GameObject child)
    {
        if (child != null) CenterOn(child.transform);
    }

    /// <summary>Springs the scroll view's panel so that the target sits at the centre of its clip region.</summary>
    public void CenterOn(Transform target)
    {
        UIScrollView sv = ScrollView();
        if (sv == null || target == null) return;
        m_centered = target.gameObject;
        Transform panelTrans = sv.transform;
        Vector3 offset = panelTrans.InverseTransformPoint(target.position) - ClipCentre(sv);
        if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
        else if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
        offset.z = 0f;
        Vector3 s = panelTrans.localScale;
        Vector3 pos = panelTrans.localPosition - new Vector3(offset.x * s.x, offset.y * s.y, 0f);
        SpringPanel sp = SpringPanel.Begin(sv.gameObject, pos, springStrength);
        sp.onFinished = onFinished;
    }

    static Vector3 ClipCentre(UIScrollView sv)
    {
        UIPanel p = sv.panel;
        if (p == null) return Vector3.zero;
        Vector4 r = p.clipRange;
        return new Vector3(r.x, r.y, 0f);
    }
}
