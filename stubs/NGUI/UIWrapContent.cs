// Stand-in for NGUI's UIWrapContent: keeps its children in a column (or row) itemSize apart over a span
// that stays where the list first lay; a child that moves out of the span wraps around to its other end.
// Each child is then told, through onInitializeItem, which item it shows: its x (or y, so that items below
// the first count down from 0) over itemSize.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public OnInitializeItem onInitializeItem;
    protected List<Transform> mChildren = new List<Transform>();
    protected bool mHorizontal;
    protected UIScrollView mScroll;
    float mCenter;

    void Start()
    {
        for (Transform t = transform.parent; t != null && mScroll == null; t = t.parent) mScroll = t.GetComponent<UIScrollView>();
        Collect();
        for (int i = 0; i < mChildren.Count; i++)
            mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
        float half = (mChildren.Count - 1) * itemSize * 0.5f;
        mCenter = mHorizontal ? transform.localPosition.x + half : transform.localPosition.y - half;
        WrapContent();
    }

    public void SortBasedOnScrollMovement()
    {
        Collect();
        WrapContent();
    }

    void Collect()
    {
        List<Transform> sorted = transform.Cast<Transform>().OrderBy(t => mHorizontal ? t.localPosition.x : -t.localPosition.y).ToList();
        mChildren.Clear();
        mChildren.AddRange(sorted);
    }

    public void WrapContent()
    {
        float span = itemSize * mChildren.Count;
        float center = mCenter - (mHorizontal ? transform.localPosition.x : transform.localPosition.y);
        for (int i = 0; i < mChildren.Count; i++)
        {
            Vector3 p = mChildren[i].localPosition;
            float offset = (mHorizontal ? p.x : p.y) - center;
            float wrap = span > 0f ? span * Mathf.Round(offset / span) : 0f;
            if (mHorizontal) p.x -= wrap; else p.y -= wrap;
            mChildren[i].localPosition = p;
            UpdateItem(mChildren[i], i);
        }
    }

    protected void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null) return;
        float along = mHorizontal ? item.localPosition.x : item.localPosition.y;
        onInitializeItem(item.gameObject, index, Mathf.RoundToInt(along / itemSize));
    }
}
