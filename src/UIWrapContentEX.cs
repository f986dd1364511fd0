/*
 * Extends NGUI's wrap-content list with ways to reposition its recycled children: shift them all
 * one full span, restore the initial layout, move a chosen entry to the start after a frame, or
 * jump the list to an index. Each path moves child local positions by multiples of itemSize and
 * then calls UpdateItem so children refresh their content. The two reset paths notify listeners
 * through the delegate fields when they finish.
 */
#region using
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#endregion

public class UIWrapContentEX : UIWrapContent {
    #region DataStructure
    public delegate void OnResetChildPosition();
    /// <summary>
    /// The second listener receives the index exactly as it was requested.
    /// </summary>
    public delegate void OnResetItemToTopFinished(int iChooseIndex);
    #endregion
    #region public property
    /// <summary>
    /// Event to receive when the child all reset its position.
    /// </summary>
    public OnResetChildPosition onResetChildPosition;

    /// <summary>
    /// Event to receive when the item has move to the top finished.
    /// It will pass the choosed index.
    /// </summary>
    public OnResetItemToTopFinished onResetItemToTopFinished;
    #endregion
    #region public method
    public void Refresh() {
        for (int i = 0; i < mChildren.Count; i++) {
            Vector3 localPos = mChildren[i].gameObject.transform.localPosition;
            if (this.mHorizontal) {
                // Each child moves by one full span, itemSize times child count; with itemSize 100
                // and 5 children that is 500, and WrapContent then re-wraps them.
                localPos.x += this.itemSize * mChildren.Count;
            } else {
                localPos.y += this.itemSize * mChildren.Count;
            }
            mChildren[i].gameObject.transform.localPosition = localPos;
        }
        WrapContent();
    }

    /// <summary>
    /// Cleans the child position.
    /// </summary>
    public void ResetChildPosition() {
        // Child position is reseted to it's original position.
        for (int i = 0; i < mChildren.Count; i++) {
            // Horizontal lists grow toward positive x and vertical lists toward negative y, so
            // child i sits i item sizes from the origin.
            mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0, -i * itemSize, 0f);
            mChildren[i].gameObject.SetActive(true);
        }

        // If it's scroll view, then reset the anchor of the scroll view.
        if (mScroll != null) {
            mScroll.ResetPosition();
        }

        // Update the item label.
        UpdateAllItem();


        // Fire the event if it's not null.
        if (onResetChildPosition != null) {
            onResetChildPosition();
        }
    }

    /// <summary>
    /// Resets the item position, will move the specified item to the top.
    /// A negative index applies no shift.
    /// </summary>
    /// <param name="iChooseRealIndex">I choose index.</param>
    public void ResetItemToTop(int iChooseRealIndex) {
        StartCoroutine(IResetItemToTop(iChooseRealIndex));
    }

    IEnumerator IResetItemToTop(int iChooseRealIndex) {
        // Waits one frame before moving anything, so the finished callback always arrives on a
        // later frame than the call.
        yield return null;
        // Child position is reseted to it's original position.
        for (int i = 0; i < mChildren.Count; i++) {
            mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0, -i * itemSize, 0f);
            mChildren[i].gameObject.SetActive(true);
        }

        // If it's scroll view, then reset the anchor of the scroll view.
        if (mScroll != null) {
            mScroll.ResetPosition();
        }

        // Check the index.
        int iShift = iChooseRealIndex >= 0 ? this.itemSize * iChooseRealIndex : 0;
        // Each child moves back by itemSize times the index while this container moves forward by
        // the same amount, so every child's world position is unchanged; index 3 with itemSize 100
        // shifts by 300.
        Vector3 vec3 = Vector3.zero;
        for (int i = 0; i < mChildren.Count; i++) {
            vec3 = mChildren[i].gameObject.transform.localPosition;
            if (mHorizontal) {
                vec3.x -= iShift;
            } else {
                vec3.y -= iShift;
            }
            mChildren[i].gameObject.transform.localPosition = vec3;
        }
        vec3 = transform.localPosition;
        if (mHorizontal) {
            vec3.x += iShift;
        } else {
            vec3.y += iShift;
        }
        transform.localPosition = vec3;

        // Update the item label.
        UpdateAllItem();

        // Fire the event if it's not null.
        if (onResetItemToTopFinished != null) {
            // A negative index reaches the listener unchanged even though it caused no shift.
            onResetItemToTopFinished(iChooseRealIndex);
        }
    }

    /// <summary>
    /// Updates all item, this is a public version of the protected methode "UpdateItem"
    /// </summary>
    public void UpdateAllItem() {
        for (int i = 0; i < mChildren.Count; i++) {
            // Passes each child's position in the list as its index.
            UpdateItem(mChildren[i], i);
        }
    }
    #endregion

    public List<Transform> GetChildren()
    {
        // Returns the live list rather than a copy, so sorting it, as SelectIndex does, reorders
        // the children this component works with.
        return mChildren;
    }

    public void SelectIndex(int index, int type)
    {
        List<Transform> childlist = GetChildren();
        // Ascending by y, so the lowest child comes first.
        childlist.Sort(SortByLocationY);
        // The offset is index minus 7; index 10 moves every child down by 3 item sizes, and index
        // 7 leaves them in place.
        int IndexOffset = index + 3 - 10;

        int count = childlist.Count;
        Transform tr;

        for (int i = 0; i < count; i++)
        {
            tr = mChildren[i];
            tr.localPosition = new Vector3(tr.localPosition.x, tr.localPosition.y - IndexOffset * itemSize, tr.localPosition.z);
            // i is the child's position after sorting, so item indices follow ascending y.
            UpdateItem(tr, i);
        }
        // Lets the base class re-sort and re-wrap the children after the jump.
        SortBasedOnScrollMovement();
    }

    static private int SortByLocationY(Transform t1, Transform t2)
    {
        // A null on either side compares as equal.
        if (null == t1 || null == t2)
            return 0;

        if (t1.localPosition.y != t2.localPosition.y)
        {
            return t1.localPosition.y.CompareTo(t2.localPosition.y);
        }
        // Children at the same height compare as 1, never 0.
        return 1;
    }
}
