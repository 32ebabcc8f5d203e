// Stand-in for NGUI's NGUITools and NGUIMath helpers that the game calls: layers, finding components up
// the hierarchy, adding a missing component, telling widgets their parent changed, and placing one object
// over another as the cameras show them.
using System.Linq;
using UnityEngine;

public static class NGUITools
{
    /// <summary>Puts the object and everything below it on that layer.</summary>
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        SetChildLayer(go.transform, layer);
    }

    /// <summary>Puts everything below the transform on that layer.</summary>
    public static void SetChildLayer(Transform t, int layer)
    {
        if (t == null) return;
        foreach (Transform child in t)
        {
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }

    /// <summary>The first component of that type on the object or above it.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T found = t.gameObject.GetComponents<T>().FirstOrDefault();
            if (found != null) return found;
        }
        return null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        return trans == null ? null : FindInParents<T>(trans.gameObject);
    }

    /// <summary>The object's component of that type, added if it has none.</summary>
    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponents<T>().FirstOrDefault();
        return comp != null ? comp : go.AddComponent<T>();
    }

    /// <summary>Tells every widget at or below the object that its parent changed.</summary>
    public static void MarkParentAsChanged(GameObject go)
    {
        if (go == null) return;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) w.ParentHasChanged();
    }
}

public static class NGUIMath
{
    /// <summary>Where the pivot sits in the widget's rectangle: 0 to 1 from the left, 0 to 1 from the bottom.</summary>
    internal static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        float x = pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.BottomLeft ? 0f
                : pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight ? 1f : 0.5f;
        float y = pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomRight ? 0f
                : pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight ? 1f : 0.5f;
        return new Vector2(x, y);
    }

    // The camera that shows objects of that layer; the main camera when none names it.
    internal static Camera CameraFor(int layer)
    {
        // With no camera drawing the layer, this stub falls back to Camera.main. NGUI's
        // FindCameraForLayer gives null in that case.
        Camera cam = Camera.allCameras.FirstOrDefault(c => (c.cullingMask & (1 << layer)) != 0);
        return cam != null ? cam : Camera.main;
    }

    /// <summary>Moves the transform over the target as the screen shows them: the target's place in its
    /// camera's view becomes the transform's place in its own camera's view. Its depth stays.</summary>
    public static void OverlayPosition(Transform trans, Transform target)
    {
        if (trans == null || target == null) return;
        Camera worldCam = CameraFor(target.gameObject.layer);
        Camera myCam = CameraFor(trans.gameObject.layer);
        Vector3 world = target.position;
        if (worldCam != null && myCam != null && worldCam != myCam)
        {
            Vector3 vp = myCam.WorldToViewportPoint(trans.position);
            Vector3 tv = worldCam.WorldToViewportPoint(target.position);
            world = myCam.ViewportToWorldPoint(new Vector3(tv.x, tv.y, vp.z));
        }
        float z = trans.localPosition.z;
        trans.position = world;
        Vector3 lp = trans.localPosition;
        trans.localPosition = new Vector3(Mathf.Round(lp.x), Mathf.Round(lp.y), z);
    }
}
