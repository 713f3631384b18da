/*
 * Supplies CustomImage with a filled diamond whose four UV corners touch the texture's edge
 * midpoints, drawn as two triangles.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileImage : CustomImage
{
	#region UV Config.
	static Vector2[] UV_ARRAY = new Vector2[]
	{
        new Vector2(0.5f, 1f), new Vector2(0, 0.5f),
		new Vector2(0.5f, 0f),
		new Vector2(1f, 0.5f)
	};
	static List<int> INDEX_LIST = new List<int>(new int[]{
		0,1,2,
		2,3,0
		});
	#endregion

	protected TileImage()
	{
		uvArray = UV_ARRAY;
		indexList = INDEX_LIST;
	}
}
