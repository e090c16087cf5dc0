using System.Collections.Generic;
using UnityEngine;

namespace PRIDETIX.OpenWorld.RegionLoading
{
    /// <summary>
    /// A point that keeps the world around it streamed in while it is active, within its radius.
    /// The players carry one; the camera turns its own on while a conversation looks elsewhere.
    /// </summary>
    public class RegionAgent : MonoBehaviour
    {
        public static List<RegionAgent> activeAgents { get; private set; } = new List<RegionAgent>();

        [SerializeField] private float _radius = 100f;

        public float radius { get { return _radius; } }

        /// <summary>
        /// The radius never goes below zero.
        /// </summary>
        public void AdjustRadius(float amount)
        {
            _radius = Mathf.Max(0f, _radius + amount);
        }

        public bool Covers(Vector3 position)
        {
            return Vector3.Distance(transform.position, position) <= _radius;
        }

        private void OnEnable()
        {
            if (!activeAgents.Contains(this))
                activeAgents.Add(this);
        }

        private void OnDisable()
        {
            activeAgents.Remove(this);
        }
    }
}
