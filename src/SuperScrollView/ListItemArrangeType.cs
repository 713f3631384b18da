/*
 * Four layout directions, two vertical and two horizontal.
 */
using UnityEngine;
namespace SuperScrollView
{
    public enum ListItemArrangeType
    {
        TopToBottom,
        BottomToTop,
        LeftToRight,
        RightToLeft,
    }
}
