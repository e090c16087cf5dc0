/*
 * Runs after animation each frame to plant the character's feet on the ground. It moves a
 * height-shifter transform to the lower of the ground points under the two feet, limited to half a
 * unit from the actor's root. It then raises or lowers each foot to the ground below it and tilts
 * it to the surface normal through FootIK.Solve. All rays are cast straight down against the
 * "Ground" layer.
 */
using UnityEngine;

public class Actor_IK : ActorBehaviour
{
    [SerializeField] private Transform _heightShifter;
    [SerializeField] private FootIK _leftFootIK;
    [SerializeField] private FootIK _rightFootIK;
    [SerializeField] private float _kneesOut;

    public override void LateUpdateBehaviour()
    {
        base.LateUpdateBehaviour();

        float yOffset = 0f;

        RaycastHit hit;

        Vector3 rayStart = Vector3.zero;
        float rayLength = 0f;
        Vector3 normal = Vector3.up;

        // Starting at infinity lets any hit replace it, so the lowest hit point is kept.
        float heightOffset = float.PositiveInfinity;
        bool hit1 = false;

        // Right Foot Raycast
        rayStart = _rightFootIK.foot.position;
        // Rays start 2 units above the shifter. The right ray of 5 reaches 3 units below it, while
        // the left ray of 3 reaches only 1 below.
        rayStart.y = _heightShifter.position.y + 2f;
        rayLength = 5f;

        if (Physics.Raycast(rayStart, Vector3.down, out hit, rayLength, 1 << LayerMask.NameToLayer("Ground")))
        {
            hit1 = true;
            if (hit.point.y < heightOffset)
            {
                heightOffset = hit.point.y;
            }
        }

        // Left Foot Raycast
        rayStart = _leftFootIK.foot.position;
        rayStart.y = _heightShifter.position.y + 2f;
        rayLength = 3f;

        if (Physics.Raycast(rayStart, Vector3.down, out hit, rayLength, 1 << LayerMask.NameToLayer("Ground")))
        {
            hit1 = true;
            if (hit.point.y < heightOffset)
            {
                heightOffset = hit.point.y;
            }
        }

        // When neither ray hits, the shifter keeps its previous height.
        if (hit1)
        {
            // Keeps the shifter within 0.5 of the actor's root: with the root at y = 10 and the
            // lowest hit at 9.2, the shifter goes to 9.5.
            heightOffset = Mathf.Clamp(heightOffset, actor.transform.position.y - 0.5f, actor.transform.position.y + 0.5f);
            _heightShifter.position = new Vector3(_heightShifter.position.x, heightOffset, _heightShifter.position.z);
        }

        // Left Foot Raycast
        rayStart = _leftFootIK.foot.position + Vector3.up;
        rayStart.y = _heightShifter.position.y + 2f;
        // Starting 2 above the shifter, 2.1 reaches 0.1 below it.
        rayLength = 2.1f;
        // Normal is reset to up, so a miss leaves the foot flat.
        normal = Vector3.up;

        if (Physics.Raycast(rayStart, Vector3.down, out hit, rayLength, 1 << LayerMask.NameToLayer("Ground")))
        {
            // The offset is the ground height relative to the shifter, scaled by 1.25; ground 0.2
            // above the shifter gives 0.25.
            yOffset = hit.point.y - _heightShifter.position.y;
            yOffset *= 1.25f;
            normal = hit.normal;
        }

        // The knee direction is the shifter's forward turned by _kneesOut degrees around Y,
        // mirrored for the right foot.
        _leftFootIK.Solve(yOffset, Quaternion.Euler(0f, _kneesOut, 0f) * _heightShifter.forward, normal);

        // Right Foot Raycast
        rayStart = _rightFootIK.foot.position + Vector3.up;
        rayStart.y = _heightShifter.position.y + 2f;
        rayLength = 2.1f;
        normal = Vector3.up;

        if (Physics.Raycast(rayStart, Vector3.down, out hit, rayLength, 1 << LayerMask.NameToLayer("Ground")))
        {
            yOffset = hit.point.y - _heightShifter.position.y;
            yOffset *= 1.25f;
            normal = hit.normal;
        }

        _rightFootIK.Solve(yOffset, Quaternion.Euler(0f, -_kneesOut, 0f) * _heightShifter.forward, normal);
    }
}
