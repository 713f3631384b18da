/*
 * Supplies CustomImage with eight UV points and index triangles forming a hollow diamond frame.
 * The outer points sit at the edge midpoints, and the inner points are inset by SPACE.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileFrameImage : CustomImage
{
    private const float SPACE = 0.16f;

    #region UV Config.
    static Vector2[] UV_ARRAY = new Vector2[]
    {
        new Vector2(0.5f, 1f), new Vector2(0, 0.5f), new Vector2(0.5f, 1f - SPACE),
        new Vector2(SPACE, 0.5f),
        new Vector2(0.5f, 0f), new Vector2(1f, 0.5f), new Vector2(0.5f, SPACE),
        new Vector2(1f - SPACE, 0.5f)

    };
    /// <summary>
    /// Eight triangles, two per side, join outer and inner points into a ring with an empty centre.
    /// For example, 0,1,2 and 2,1,3 fill the upper-left band.
    /// </summary>
    static List<int> INDEX_LIST = new List<int>(new int[]{
    0,1,2, 2,1,3,
    1,4,3, 3,4,6,
    4,5,6, 6,5,7,
    5,0,7, 7,0,2,
    });


    #endregion

    protected TileFrameImage()
    {
        uvArray = UV_ARRAY;
        indexList = INDEX_LIST;
    }
}
