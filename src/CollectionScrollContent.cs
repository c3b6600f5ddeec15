/*
 * Scroll list whose ResetScrollPosition returns each listed scrollable area to its start by
 * setting Value to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionScrollContent : CollectionScrollListBase
{
    public List<tk2dUIScrollableArea> m_scrollContentList;

    public virtual void ResetScrollPosition()
    {
        foreach (tk2dUIScrollableArea item in m_scrollContentList)
        {
            item.Value = 0;
        }
    }
}
