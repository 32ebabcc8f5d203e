// Stand-in for Orthello's OTObject: an object's position, size, depth and rotation, kept on its transform, and its collider.
using UnityEngine;

public class OTObject : MonoBehaviour
{
    public enum Physics
    {
        None,
        Trigger
    }

    public Vector2 _size = Vector2.one;
    [SerializeField] bool m_collidable;
    public Physics physics = Physics.None;
    public bool draggable;
    public float collisionDepth;

    [SerializeField] int m_depth;
    [SerializeField] bool m_depthSet;
    [SerializeField] bool m_passive;
    Vector2 m_appliedSize;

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
