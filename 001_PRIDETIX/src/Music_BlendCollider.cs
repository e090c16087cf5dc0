/*
 * Each frame gives Music a blend value for one parameter, rising from 0 to 1 as the first player
 * approaches and then enters the collider.
 */
using PRIDETIX.Common.Utility;
using FMODUnity;
using UnityEngine;

public class Music_BlendCollider : MonoBehaviour
{
    [EventRefAttribute]
    [SerializeField]
    private string _eventPath;
    [SerializeField]
    private string _parameterID;
    [SerializeField]
    private Collider _collider;

    [SerializeField]
    private float _blendDistance;

    private float _blendAmount;

    private void Update()
    {
        if (Actor_Player.players != null && Actor_Player.players.Count > 0)
        {
            float distanceToZone = GetDistanceToZone(Actor_Player.players[0].transform.position);
            // _blendDistance must be positive. Example: a distance of 5 with _blendDistance 20
            // gives 0.25 and a blend of 0.75. Inside the collider ClosestPoint returns the point
            // itself, so the blend is 1, and at 20 or more away it is 0.
            float distancePercent = distanceToZone / _blendDistance;

            distancePercent = Mathf.Clamp01(distancePercent);

            _blendAmount = 1.0f - distancePercent;

            Music.UpdateBlendParameter(_parameterID, _blendAmount, _eventPath);
        }
    }

    public float GetDistanceToZone(Vector3 point)
    {
        Vector3 closestPoint = _collider.ClosestPoint(point);
        float distance = (point - closestPoint).magnitude;
        return distance;
    }
}
