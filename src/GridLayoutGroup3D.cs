/*
 * Lays out child RectTransforms in a grid by setting anchoredPosition3D, following its own ordered
 * list rather than the hierarchy order. The Add and Remove methods edit that list and call Sort,
 * while the Only* variants leave Sort to the caller. Init rebuilds the list from the current
 * children. Sort walks the active items, steps each one by the previous item's size plus spacing,
 * and wraps to a new line every m_ConstraintCount items and to a new block every
 * m_ConstraintCount*m_RowCount items. Sibling order, which sets draw order, follows m_blAddFirst
 * or, when forceXuanran or forceXuanran2 is set, the GetSortHierarchy orders.
 */
using UnityEngine;
using System.Collections.Generic;

using SLua;
[CustomLuaClass]
public class GridLayoutGroup3D : MonoBehaviour {
    //格子布局

    //####
    // [ ] [ ] [ ] [ ] 
    //####

    //                 |
    // [#] [#] [#] [ ] |Top
    //                 |

    //                 |
    // [ ] [ ] [ ] [ ] |Bottom
    // [#] [#] [#] [ ] |
    //                 |

    //         [ ] [ ] ||
    // [#] [#] [#] [ ] ||
    //         [#] [#] ||Left
    //         [ ] [#] ||
    //         [ ] [ ] ||
    //

    //######   ##########
    //         [ ] [ ] 
    //         [#] [#] Right
    //         [ ] [#]
    //         [ ] [ ] 
    //######   ##########

    public enum Direction
    {
        /// <summary>往上延伸</summary>
        Top,

        Bottom,

        Left,

        Right,
    }

    //流向
    [SerializeField]
    protected Direction m_eDirection = Direction.Right;


    /// <summary>
    /// Added on every step within a line; z grows with each item and keeps growing across line
    /// wraps until a block wrap resets the position. In Bottom the step is -height + spacing.y, so
    /// height 100 with spacing.y -10 moves down 110.
    /// </summary>
    [SerializeField]
    protected Vector3 m_Spacing = Vector2.zero;

    /// <summary>每行/列的个数</summary>
    [SerializeField]
    protected int m_ConstraintCount = 2;

    /// <summary>
    /// Lines per block: once m_ConstraintCount * m_RowCount active items are placed, the next item
    /// restarts at a multiple of rowStart.
    /// </summary>
    [SerializeField]
    protected int m_RowCount = 3;

    /// <summary>起始位置</summary>
    [SerializeField]
    protected Vector3 m_RowStart = Vector2.zero;

    public Direction mDirection
    {
        get
        {
            return m_eDirection;
        }
    }
    public Vector3 spacing
    {
        get
        {
            return m_Spacing;
        }
    }
    public int constraintCount
    {
        get 
        {
            return m_ConstraintCount;
        }
    }
    public int rowCount
    {
        get 
        {
            return m_RowCount;
        }
    }


    public Vector3 rowStart
    {
        get { return m_RowStart; }
    }

    /// <summary>
    /// Switches stepping to a diagonal pattern, with forceDis1 and forceDis2 used for the offsets
    /// at each line wrap.
    /// </summary>
    [SerializeField]
    protected bool isForce;
    [SerializeField]
    protected float forceDis1;
    [SerializeField]
    protected float forceDis2;

    public bool m_blReverse;  //添加时是否后进先出
    public bool m_blAddFirst;  //添加时后添加的是否在前面

    /// <summary>
    /// When either flag is set, the Add methods leave sibling order alone and Sort reorders
    /// siblings itself; if both are set, Sort applies both and GetSortHierarchy2 decides the final
    /// order.
    /// </summary>
    public bool forceXuanran;
    public bool forceXuanran2;

    /// <summary>
    /// List order sets the layout slot and can differ from sibling order.
    /// </summary>
    List<RectTransform> m_listChildrens = new List<RectTransform>();

    RectTransform rectTransform;

    void Awake()
    {
        // The Add methods and Sort use this cached transform, so they need Awake or Init to have
        // run.
        rectTransform = GetComponent<RectTransform>();
    }

    public void Add(RectTransform rect) 
    {
        rect.SetParent(rectTransform);

        rect.localScale = Vector3.one;
        rect.localEulerAngles = Vector3.zero;
        // In reverse mode the newest item takes the first layout slot.
        if (m_blReverse)
        {
            m_listChildrens.Insert(0,rect);
        }else 
        {
            m_listChildrens.Add(rect);
        }
        if (!forceXuanran && !forceXuanran2)
        {
            if (m_blAddFirst)
            {
                rect.SetAsFirstSibling();
            }
            else
            {
                rect.SetAsLastSibling();
            }
        }
        
        Sort();

    }

    public void AddAt(RectTransform rect,int index)
    {
        rect.SetParent(rectTransform);

        rect.localScale = Vector3.one;
        rect.localEulerAngles = Vector3.zero;

        if (!forceXuanran && !forceXuanran2)
        {
            if (m_blReverse)
            {
                // In reverse mode the list mirrors the hierarchy, so list index 0 with 3 items
                // gives sibling 3; Count is read before the insert below, so the new rect is not
                // counted.
                rect.SetSiblingIndex(m_listChildrens.Count - index);
            }
            else
            {
                rect.SetSiblingIndex(index);
            }
        }
        

        // List.Insert throws ArgumentOutOfRangeException if index is greater than Count.
        m_listChildrens.Insert(index,rect);
        Sort();
    }

    /// <summary>
    /// Same as AddAt but positions are not refreshed until the caller runs Sort.
    /// </summary>
    public void OnlyAddAt(RectTransform rect, int index)
    {
        rect.SetParent(rectTransform);

        rect.localScale = Vector3.one;
        rect.localEulerAngles = Vector3.zero;
        if (!forceXuanran && !forceXuanran2)
        {
            if (m_blReverse)
            {
                rect.SetSiblingIndex(m_listChildrens.Count - index);
            }
            else
            {
                rect.SetSiblingIndex(index);
            }
        }

        m_listChildrens.Insert(index, rect);
    }

    public void AddMore(RectTransform[] table)
    {
        for (int i=0;i< table.Length; i++)
        {
            Add(table[i]);
        }
    }

    public void SetMoreToPos(RectTransform[] table, int arrPos)
    {
        int index;
        for (int i = 0; i < table.Length; i++)
        {
            index = m_listChildrens.IndexOf(table[i]);
            if (index != -1)
            {
                m_listChildrens.RemoveAt(index);
                // Each found item is reinserted at arrPos in turn, so table [A, B] with arrPos 0
                // ends as B, A; items not in the list are skipped.
                m_listChildrens.Insert(arrPos, table[i]);
            }
        }

        Sort();
    }


    /// <summary>
    /// Only the list changes: the rect stays a child here and keeps its position, and Remove
    /// additionally re-runs Sort.
    /// </summary>
    public void OnlyRemove(RectTransform rect) 
    {

        m_listChildrens.Remove(rect);
    }

    public void Remove(RectTransform rect)
    {

        m_listChildrens.Remove(rect);
        Sort();
    }

    public void RemoveMore(RectTransform[] table)
    {
        for (int i = 0; i < table.Length; i++)
        {
            Remove(table[i]);
        }
    }

    public void ReMoveAll()
    {
        m_listChildrens.Clear();

    }


    [ContextMenu("Init")]
    public void Init()
    {
        rectTransform = GetComponent<RectTransform>();

        m_listChildrens.Clear();
        RectTransform rect = null;
        for (int i = 0; i < rectTransform.childCount; i++)
        {
            // A child whose transform is not a RectTransform is stored as null.
            rect = rectTransform.GetChild(i) as RectTransform;
            m_listChildrens.Add(rect);

        }

        if (m_blReverse)
        {
            // Reverses the list so the last sibling takes the first layout slot, matching how
            // reverse mode inserts at the front.
            m_listChildrens.Reverse();
        }
        if (forceXuanran)
        {
            var rVList = GetSortHierarchy(m_listChildrens.Count, constraintCount);

            for (int i=0;i<rVList.Length;++i)
            {
                // rVList[i] is the list index of the item to place at sibling i.
                m_listChildrens[rVList[i]].SetSiblingIndex(i);
            }
        }
        else if (forceXuanran2)
        {
            var rVList = GetSortHierarchy2(m_listChildrens.Count, constraintCount);

            for (int i = 0; i < rVList.Length; ++i)
            {
                m_listChildrens[rVList[i]].SetSiblingIndex(i);
            }
        }
        else
        {
            // With m_blAddFirst each SetAsFirstSibling pushes earlier items back, so the hierarchy
            // ends up as the reverse of the list.
            foreach (RectTransform r in m_listChildrens)
            {
                if (m_blAddFirst)
                {
                    r.SetAsFirstSibling();
                }
                else
                {
                    r.SetAsLastSibling();
                }
            }
        }
          
    }





    [ContextMenu("Sort")]
    public void Sort()
    {
        // When the component is disabled, the list edits made by callers still happen but
        // positions are left as they were.
        if (!enabled)
            return;
        RectTransform rect = null;
        RectTransform rtLast = null;
        Vector3 v3Pos = Vector3.zero;
        int currentIndex = 0;
        bool blCallHindFirst = false;
        for (int i = 0; i < m_listChildrens.Count; i++)
        {
            rect = m_listChildrens[i];
            // Inactive items take no slot, so currentIndex counts active items only.
            if (!rect.gameObject.activeInHierarchy)
                continue;
            currentIndex++;
            if (!isForce)
            {
                switch (m_eDirection)
                {
                    case Direction.Top:
                        // The first item of a line (rtLast null) stays at v3Pos, and each later
                        // one steps by the previous item's size plus spacing.
                        v3Pos += rtLast == null ? Vector3.zero : new Vector3(0, rtLast.sizeDelta.y + m_Spacing.y,m_Spacing.z);
                        break;
                    case Direction.Bottom:
                        v3Pos += rtLast == null ? Vector3.zero : new Vector3(0, -rtLast.sizeDelta.y + m_Spacing.y,m_Spacing.z);

                        break;
                    case Direction.Left:
                        v3Pos += rtLast == null ? Vector3.zero : new Vector3(-rtLast.sizeDelta.x + m_Spacing.x, 0, m_Spacing.z);

                        break;
                    case Direction.Right:
                        v3Pos += rtLast == null ? Vector3.zero : new Vector3(rtLast.sizeDelta.x + m_Spacing.x, 0,m_Spacing.z);
                        break;
                }
            }
            else
            {
                switch (m_eDirection)
                {
                    case Direction.Top:
                        // Diagonal stepping: Top moves right by width plus spacing.x and down by
                        // height plus spacing.y for each item.
                        v3Pos += rtLast == null ? Vector3.zero : new Vector3(rtLast.sizeDelta.x+m_Spacing.x, -rtLast.sizeDelta.y - m_Spacing.y, m_Spacing.z);
                        break;
                    case Direction.Bottom:
                        v3Pos += rtLast == null ? Vector3.zero : new Vector3(rtLast.sizeDelta.x + m_Spacing.x, rtLast.sizeDelta.y + m_Spacing.y, m_Spacing.z);
                        break;
                    case Direction.Left:
                        v3Pos += rtLast == null ? Vector3.zero : new Vector3(-rtLast.sizeDelta.x+m_Spacing.x, -rtLast.sizeDelta.y + m_Spacing.y, m_Spacing.z);
                        break;
                    case Direction.Right:
                        v3Pos += rtLast == null ? Vector3.zero : new Vector3(-rtLast.sizeDelta.x + m_Spacing.x, rtLast.sizeDelta.y + m_Spacing.y, m_Spacing.z);
                        break;
                }
            }
            rect.anchoredPosition3D = v3Pos;
            rtLast = rect;
            // Becomes true after the first full block; from then on, with m_blAddFirst, each item
            // is moved to sibling m_ConstraintCount*m_RowCount+1, which is 7 for 2 by 3.
            if (blCallHindFirst && m_blAddFirst && !forceXuanran && !forceXuanran2)
            {
                rect.SetSiblingIndex(m_ConstraintCount * m_RowCount + 1);
            }
            //更换行
            if (currentIndex * 1.0f / m_ConstraintCount % m_RowCount == 0)
            {
                // The float test holds only when currentIndex is a multiple of
                // m_ConstraintCount*m_RowCount: with 2 and 3, index 6 gives 3 % 3 = 0, but index 3
                // gives 1.5. Position 6 / 2 = 3 then gives rowStart * 3, which also resets z.
                blCallHindFirst = true;
                v3Pos = rowStart * (currentIndex * 1.0f / m_ConstraintCount);
                rtLast = null;
            }//换列
            else if (currentIndex % m_ConstraintCount == 0)
            {
                // Reached on a line wrap; rtLast is the item just placed, so its size drives the
                // step to the next line.
                if (m_eDirection == Direction.Bottom)
                {
                    if (isForce)
                    {
                        v3Pos.x += rtLast.sizeDelta.x + forceDis1;
                        // Integer division gives the number of completed lines, so the third line
                        // (currentIndex 4, constraint 2) gets forceDis2 * 2.
                        v3Pos.y = forceDis2 * (currentIndex / m_ConstraintCount);
                    }
                    else
                    {
                        v3Pos.x += -rtLast.sizeDelta.x + m_Spacing.x;
                        v3Pos.y = 0;
                    }

                }
                else if (m_eDirection ==  Direction.Top)
                {
                    if (isForce)
                    {
                        v3Pos.x += rtLast.sizeDelta.x + forceDis1;
                        v3Pos.y = forceDis2 * (currentIndex / m_ConstraintCount);
                    }
                    else
                    {
                        v3Pos.x += rtLast.sizeDelta.x + m_Spacing.x;
                        v3Pos.y = 0;
                    }

                }
                else if (m_eDirection == Direction.Right)
                {
                    if (isForce)
                    {
                        v3Pos.y += rtLast.sizeDelta.y + forceDis1;
                        v3Pos.x = forceDis2 * (currentIndex/m_ConstraintCount);
                    }
                    else
                    {
                        v3Pos.y += -rtLast.sizeDelta.y + m_Spacing.y;
                        v3Pos.x = 0;
                    }

                }
                else if (m_eDirection == Direction.Left)
                {
                    if (isForce)
                    {
                        v3Pos.y += rtLast.sizeDelta.y + forceDis1;
                        v3Pos.x = forceDis2 * (currentIndex / m_ConstraintCount);
                    }
                    else
                    {
                        v3Pos.y += rtLast.sizeDelta.y + m_Spacing.y;
                        v3Pos.x = 0;
                    }

                }
                // Clearing rtLast makes the next item sit exactly at the wrapped position, with no
                // size step added.
                rtLast = null;
            }
            
        }
        // rtLast is non-null only if the last placed item did not end a line; it goes to sibling
        // m_ConstraintCount*m_RowCount.
        if (rtLast != null && blCallHindFirst && m_blAddFirst && !forceXuanran && !forceXuanran2)
        {
           rtLast.SetSiblingIndex(m_ConstraintCount * m_RowCount);
        }


        // Looks on the grandparent, so this object needs both a parent and a grandparent.
        RectangularDeformationGroup rectangularDeformationGroup = (rectTransform.parent.parent).GetComponent<RectangularDeformationGroup>();
        if (rectangularDeformationGroup != null) {
            rectangularDeformationGroup.ReFlash();
        }

        if (forceXuanran)
        {
            // Runs after layout and uses the whole list, inactive items included.
            var rVList = GetSortHierarchy(m_listChildrens.Count, constraintCount);

            for (int i = 0; i < rVList.Length; ++i)
            {
                m_listChildrens[rVList[i]].SetSiblingIndex(i);
            }
        }
        if (forceXuanran2)
        {
            var rVList = GetSortHierarchy2(m_listChildrens.Count, constraintCount);

            for (int i = 0; i < rVList.Length; ++i)
            {
                m_listChildrens[rVList[i]].SetSiblingIndex(i);
            }
        }
     
    }

  

  /// <summary>
  /// Gives list indices in sibling order, taking lines from the last to the first and ascending
  /// within each line. For Count 5 with 2 per line, that is 4, 2, 3, 0, 1. A rowCount of 0 throws
  /// DivideByZeroException.
  /// </summary>
  public int[] GetSortHierarchy(int Count,int rowCount)
    {
        var ret = new int[Count];
        // Number of lines rounded up; Count 0 still gives 1 because -1 / 2 truncates to 0, but
        // every index is then skipped and the result is empty.
        int posCount = (Count -1)/ rowCount + 1;
        int index = 0;
        int pos = 0;
        for (int i=0;i< posCount;++i)
        {

            for (int j = 0; j < rowCount; ++j)
            {
                index = (posCount - i - 1) * rowCount + j;
                if (index < Count)
                {
                    ret[pos] = index;
                    pos++;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Alternative sibling order that reverses the order within each line; the last line is shifted
    /// by its empty slots. For example, Count 5 with 2 per line gives 1, 0, 3, 2, 4.
    /// </summary>
    public int[] GetSortHierarchy2(int Count, int rowCount)
    {
        var ret = new int[Count];
        int posCount = (Count - 1) / rowCount + 1;
        int index = 0;
        int pos = 0;

        // Empty slots in the last line: Count 5 with 2 per line gives 1, and Count 4 gives 0.
        int nullCount = (rowCount - Count % rowCount) % rowCount;

        for (int i = 0; i < posCount; ++i)
        {

            for (int j = 0; j < rowCount; ++j)
            {
                // Stops once Count entries are written; for Count 5 with 2 per line, the last line
                // yields 4 and then a repeated 3, which this check drops.
                if(pos<= Count - 1)
                {
                    if (i >= posCount - 1)
                    {
                        index = (i + 1) * rowCount - j - nullCount - 1;
                    }
                    else 
                    {
                        index = (i + 1) * rowCount - j - 1;
                    }
                    if (index < Count)
                    {
                        ret[pos] = index;
                        pos++;
                    }
                }
               
            }
        }

        return ret;
    }
}
