using UnityEngine;

namespace PRIDETIX.OpenWorld.RegionLoading
{
    /// <summary>
    /// A point that keeps the world around it streamed in while it is active, within its radius.
    /// The players carry one; the camera turns its own on while a conversation looks elsewhere.
    /// </summary>
    public class RegionAgent : MonoBehaviour
    {
        [SerializeField] private float _radius = 100f;

        /// <summary>
        /// The radius never goes below zero.
        /// </summary>
        public void AdjustRadius(float amount)
        {
            _radius = Mathf.Max(0f, _radius + amount);
        }
    }
}
