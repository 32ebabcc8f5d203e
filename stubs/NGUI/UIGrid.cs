// Stand-in for NGUI's UIGrid and UITable: they order their children (sorted as asked, inactive ones left out
// when hideInactive) and place them by setting localPosition, the grid in fixed cells, the table by each
// child's widget size. Both reposition on Start and on the next frame after repositionNow is set.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    /// <summary>Cells on a line before the next line starts; 0 for one line.</summary>
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>The children in the order the grid places them.</summary>
    internal List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in transform)
            if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
        if (sorting == Sorting.Alphabetic) list = list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
        return list;
    }

    /// <summary>Places the children in cells: along the arrangement's direction, then onto the next line.</summary>
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int col = arrangement == Arrangement.Horizontal ? along : line;
            int row = arrangement == Arrangement.Horizontal ? line : along;
            Transform t = list[i];
            t.localPosition = new Vector3(col * cellWidth, -row * cellHeight, t.localPosition.z);
        }
    }
}

public class UITable : MonoBehaviour
{
    public enum Sorting { None, Alphabetic }

    /// <summary>Children on a row before the next row starts; 0 for one row.</summary>
    public int columns;
    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    // The size a child takes: that of its widgets, scaled as they are below the child.
    static Vector2 SizeOf(Transform child)
    {
        float w = 0f, h = 0f;
        foreach (UIWidget widget in child.GetComponentsInChildren<UIWidget>())
        {
            Vector3 s = widget.transform.lossyScale;
            Vector3 cs = child.lossyScale;
            float sx = cs.x != 0f ? s.x / cs.x : 1f;
            float sy = cs.y != 0f ? s.y / cs.y : 1f;
            w = Mathf.Max(w, Mathf.Abs(widget.width * sx));
            h = Mathf.Max(h, Mathf.Abs(widget.height * sy));
        }
        return new Vector2(w, h);
    }

    /// <summary>Places the children in rows, downwards, and columns as wide and high as their largest child.</summary>
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = new List<Transform>();
        foreach (Transform child in transform)
            if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
        if (sorting == Sorting.Alphabetic) list = list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();

        int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
        int rows = list.Count == 0 ? 0 : (list.Count + cols - 1) / cols;
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        Vector2[] sizes = list.Select(SizeOf).ToArray();
        for (int i = 0; i < list.Count; i++)
        {
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], sizes[i].x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], sizes[i].y);
        }
        for (int i = 0; i < list.Count; i++)
        {
            int col = i % cols, row = i / cols;
            float x = padding.x;
            for (int c = 0; c < col; c++) x += colWidth[c] + padding.x * 2f;
            float y = padding.y;
            for (int r = 0; r < row; r++) y += rowHeight[r] + padding.y * 2f;
            Transform t = list[i];
            t.localPosition = new Vector3(x, -y, t.localPosition.z);
        }
    }
}
