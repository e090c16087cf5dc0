/*
 * Holds one inclusive index range of a rail's path points and the world-space box around them,
 * drawable for debugging.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class GrindRailChunk
{
	#region Variables

	public int startIndex = 0;
	public int endIndex = 0;

	public Bounds bounds = new Bounds();

	#endregion

	#region Debug

	public void DebugDraw()
	{
		DebugExtension.DebugBounds(bounds, Color.cyan);
	}

	#endregion
}
