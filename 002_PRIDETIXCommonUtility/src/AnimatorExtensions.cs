using UnityEngine;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// Animator calls by layer name.
	/// </summary>
	public static class AnimatorExtensions
	{
		/// <summary>
		/// Sets the weight of the named layer; a controller without that layer is left alone.
		/// </summary>
		public static void SetLayerWeight(this Animator animator, string layerName, float weight)
		{
			int layerIndex = animator.GetLayerIndex(layerName);
			if (layerIndex != -1)
			{
				animator.SetLayerWeight(layerIndex, weight);
			}
		}
	}
}
