/*
 * Names four corners with fixed values 0 to 3, running clockwise from the bottom-left.
 */
using UnityEngine;

namespace SuperScrollView
{
    public enum ItemCornerEnum
    {
        LeftBottom = 0,
        LeftTop = 1,
        RightTop = 2,
        RightBottom = 3,
    }

}
