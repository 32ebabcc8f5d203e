// Stand-in for Orthello's OTObject: an object's position, size, depth and rotation, kept on its transform, its collider,
// and its drag: a draggable object that a touch presses on follows the pointer until the touch lifts.
using UnityEngine;

public class OTObject : MonoBehaviour
{
    public enum Physics
    {
        None,
        Trigger
    }

    public delegate void ObjectDelegate(OTObject owner);

    /// <summary>Called when a touch picks the draggable object up, and when it lets go of it.</summary>
    public ObjectDelegate onDragStart;
    public ObjectDelegate onDragEnd;

    public Vector2 _size = Vector2.one;
    [SerializeField] bool m_collidable;
    public Physics physics = Physics.None;
    [SerializeField] bool m_draggable;
    public float collisionDepth;

    [SerializeField] int m_depth;
    [SerializeField] bool m_depthSet;
    [SerializeField] bool m_passive;
    Vector2 m_appliedSize;
    bool m_dragging;
    Vector3 m_dragFrom;
    Vector3 m_dragPointerFrom;

    /// <summary>Whether a touch that presses on the object drags it; a draggable object is collidable.</summary>
    public bool draggable
    {
        get { return m_draggable; }
        set
        {
            m_draggable = value;
            if (value) collidable = true;
            else m_dragging = false;
        }
    }

    /// <summary>Whether touches and raycasts hit the object: a collidable object has a box collider
    /// (over its size), enabled while it is collidable.</summary>
    public bool collidable
    {
        get { return m_collidable; }
        set
        {
            m_collidable = value;
            Collider c = GetComponent<BoxCollider>();
            if (c == null && value) c = gameObject.AddComponent<BoxCollider>();
            if (c != null) c.enabled = value;
        }
    }

    /// <summary>The position in its parent's space (the transform's local x and y).</summary>
    public Vector2 position
    {
        get { return transform.localPosition; }
        set { transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z); }
    }

    /// <summary>The position in the world (the transform's x and y).</summary>
    public Vector2 worldPosition
    {
        get { return transform.position; }
        set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    /// <summary>The size, kept as the transform's x and y scale.</summary>
    public Vector2 size
    {
        get
        {
            SyncSize();
            return _size;
        }
        set
        {
            _size = value;
            SyncSize();
        }
    }

    /// <summary>The drawing depth, kept as the transform's local z.</summary>
    public int depth
    {
        get { return m_depthSet ? m_depth : Mathf.RoundToInt(transform.localPosition.z); }
        set
        {
            m_depth = value;
            m_depthSet = true;
            Vector3 p = transform.localPosition;
            transform.localPosition = new Vector3(p.x, p.y, value);
        }
    }

    /// <summary>The rotation in degrees around the z axis.</summary>
    public float rotation
    {
        get { return transform.localEulerAngles.z; }
        set
        {
            Vector3 e = transform.localEulerAngles;
            transform.localEulerAngles = new Vector3(e.x, e.y, value);
        }
    }

    /// <summary>From now on the object applies its state only when ForceUpdate tells it to.</summary>
    public void PassiveUpdate()
    {
        m_passive = true;
    }

    /// <summary>Applies the state set so far at once, instead of at the next frame.</summary>
    public virtual void ForceUpdate()
    {
        SyncSize();
    }

    protected virtual void Awake()
    {
        Vector3 scale = transform.localScale;
        _size = new Vector2(scale.x, scale.y);
        m_appliedSize = _size;
    }

    protected virtual void Update()
    {
        if (!m_passive)
        {
            SyncSize();
        }
        Drag();
    }

    // A press on the draggable object picks it up; it follows the pointer, and is let go where the touch lifts.
    void Drag()
    {
        Camera camera = Camera.main;
        if (!m_draggable || camera == null)
        {
            return;
        }
        RaycastHit hit;
        if (!m_dragging && Input.GetMouseButtonDown(0) && UnityEngine.Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit)
            && hit.collider.gameObject == gameObject)
        {
            m_dragging = true;
            m_dragFrom = transform.position;
            m_dragPointerFrom = camera.ScreenToWorldPoint(Input.mousePosition);
            if (onDragStart != null) onDragStart(this);
        }
        if (!m_dragging)
        {
            return;
        }
        Vector3 moved = camera.ScreenToWorldPoint(Input.mousePosition) - m_dragPointerFrom;
        transform.position = new Vector3(m_dragFrom.x + moved.x, m_dragFrom.y + moved.y, m_dragFrom.z);
        if (!Input.GetMouseButton(0))
        {
            m_dragging = false;
            if (onDragEnd != null) onDragEnd(this);
        }
    }

    // A size set by the game goes to the transform's scale; a scale set on the transform becomes the size.
    void SyncSize()
    {
        Vector3 scale = transform.localScale;
        if (_size != m_appliedSize)
        {
            m_appliedSize = _size;
            transform.localScale = new Vector3(_size.x, _size.y, scale.z);
        }
        else if (scale.x != m_appliedSize.x || scale.y != m_appliedSize.y)
        {
            _size = new Vector2(scale.x, scale.y);
            m_appliedSize = _size;
        }
    }
}
