using UnityEngine;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// One-dimensional gradient (Perlin) noise: smooth in x, about -1..1, 0 at whole numbers. Each
	/// instance shuffles its own gradient table from UnityEngine.Random.
	/// </summary>
	public class Perlin
	{
		private const int Size = 256;
		private readonly int[] _permutation = new int[Size * 2];

		public Perlin()
		{
			for (int i = 0; i < Size; i++)
			{
				_permutation[i] = i;
			}
			for (int i = Size - 1; i > 0; i--)
			{
				int j = Random.Range(0, i + 1);
				int swap = _permutation[i];
				_permutation[i] = _permutation[j];
				_permutation[j] = swap;
			}
			for (int i = 0; i < Size; i++)
			{
				_permutation[Size + i] = _permutation[i];
			}
		}

		public float Noise(float x)
		{
			int cell = Mathf.FloorToInt(x);
			float t = x - cell;
			cell &= Size - 1;
			float fade = t * t * t * (t * (t * 6f - 15f) + 10f);
			return Mathf.Lerp(Gradient(_permutation[cell], t), Gradient(_permutation[cell + 1], t - 1f), fade) * 2f;
		}

		private static float Gradient(int hash, float distance)
		{
			// Slopes of -1 or +1 scaled by 1..4 / 4, spread by the hash.
			float slope = ((hash & 3) + 1) / 4f;
			return (hash & 4) == 0 ? slope * distance : -slope * distance;
		}
	}
}
