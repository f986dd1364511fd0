// Stand-in for NGUI's UIGrid and UITable: a grid lays its active children out in one column, cellHeight
// apart, in the order its sorting gives, on Start, when repositionNow is set and when a child is added or
// removed; a table stacks its active children, each below the one before by its widget's height.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public float cellHeight = 200f;
    public Sorting sorting;
    public bool repositionNow;

    void Start() { Reposition(null); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition(null);
    }

    public void AddChild(Transform t)
    {
        t.parent = transform;
        Reposition(null);
    }

    public void RemoveChild(Transform t) { Reposition(t); }

    void Reposition(Transform removed)
    {
        IEnumerable<Transform> children = transform.Cast<Transform>().Where(t => t != removed && t.gameObject.activeSelf);
        if (sorting == Sorting.Alphabetic) children = children.OrderBy(t => t.name, System.StringComparer.Ordinal);
        else if (sorting == Sorting.Horizontal) children = children.OrderBy(t => t.localPosition.x);
        else if (sorting == Sorting.Vertical) children = children.OrderBy(t => -t.localPosition.y);
        int i = 0;
        foreach (Transform t in children.ToList())
            t.localPosition = new Vector3(0f, -cellHeight * i++, t.localPosition.z);
    }
}

public class UITable : UIWidgetContainer
{
    void Start()
    {
        float y = 0f;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf) continue;
            t.localPosition = new Vector3(0f, -y, t.localPosition.z);
            UIWidget w = t.GetComponent<UIWidget>();
            if (w != null) y += w.height;
        }
    }
}
