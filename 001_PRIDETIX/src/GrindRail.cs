/*
 * Keeps a static set of enabled rails and, at Start, splits the rail's path points into chunks,
 * each holding an inclusive index range and a box around those points padded by 5 units. With
 * chunking off, a single chunk spans every point with a very large box centred on the rail.
 */
using System.Collections.Generic;
using UnityEngine;
using PathCreation;
using PRIDETIX.Common.Utility;

public class GrindRail : MonoBehaviour
{
	#region Variables

	[SerializeField] private bool useChunks = true;
	[SerializeField] private bool _forcedRail = false;
	public List<GrindRailChunk> chunks { get; private set; } = new List<GrindRailChunk>();

	// Properties
	public PathCreator path { get; private set; }
	public bool forcedRail { get { return _forcedRail; } }
	public SecureEvent grindEvent { get; private set; } = new SecureEvent();

	// Private
	private static HashSet<GrindRail> _grindrails = new HashSet<GrindRail>();

	#endregion

	#region Static Variables

	public static HashSet<GrindRail> grindRails { get { return _grindrails; } }

	#endregion

	#region Methods

	void Start()
	{
		path = GetComponent<PathCreator>();

		// Start and OnEnable both add; the HashSet keeps a single entry.
		grindRails.Add(this);

		if(useChunks)
        {
			// Neighbouring chunks share their boundary index: with 250 points the ranges are
			// 0-100, 100-200 and 200-249; with zero points no chunk is made.
			int chunkSize = 100;

			for (int i = 0; i < path.path.NumPoints; i += chunkSize)
			{
				GrindRailChunk chunk = new GrindRailChunk();
				chunk.startIndex = i;
				chunk.endIndex = Mathf.Min(i + chunkSize, path.path.NumPoints - 1);

				// Start the box inverted at plus and minus 1,000,000 so the first point sets both
				// min and max.
				Vector3 min = new Vector3(1000000, 1000000, 1000000);
				Vector3 max = new Vector3(-1000000, -1000000, -1000000);

				for (int j = chunk.startIndex; j <= chunk.endIndex; j++)
				{
					Vector3 point = path.path.GetPoint(j);

					if (point.x < min.x)
					{
						min.x = point.x;
					}

					if (point.y < min.y)
					{
						min.y = point.y;
					}

					if (point.z < min.z)
					{
						min.z = point.z;
					}

					if (point.x > max.x)
					{
						max.x = point.x;
					}

					if (point.y > max.y)
					{
						max.y = point.y;
					}

					if (point.z > max.z)
					{
						max.z = point.z;
					}
				}

				chunk.bounds.min = min - Vector3.one * 5.0f;
				chunk.bounds.max = max + Vector3.one * 5.0f;

				chunks.Add(chunk);
			}
		}
		else
        {
			GrindRailChunk chunk = new GrindRailChunk();
			chunk.startIndex = 0;
			chunk.endIndex = path.path.NumPoints - 1;

			chunk.bounds = new Bounds(transform.position, Vector3.one * 1000000);

			chunks.Add(chunk);
		}
	}

	void OnEnable()
	{
		grindRails.Add(this);
	}

	void OnDisable()
	{
		grindRails.Remove(this);
	}

	void OnDestroy()
	{
		grindRails.Remove(this);
	}

	#endregion
}
