/*
 * Moves forward at _speed units per second once fired, and destroys itself on a hit. It can also
 * run a coroutine that moves it between two points while the arc curve sets its height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Projectile_Arced : Projectile
{
    [SerializeField]
    private float _speed;
    [SerializeField]
    private AnimationCurve _arc;

    protected override Vector3 GetNextPosition()
    {
        return transform.position + transform.forward * _speed * Time.deltaTime;
    }

    protected override void Hit(RaycastHit hit)
    {
        base.Hit(hit);
        Destroy(gameObject);
    }

    public void StartArcRoutine(Vector3 startPos, Vector3 endPos, Vector2 yRange)
    {
        StartCoroutine(ArcRoutine(startPos, endPos, yRange));
    }

    IEnumerator ArcRoutine(Vector3 startPos, Vector3 endPos, Vector2 yRange)
    {
        float timer = 0;
        float distance = Vector3.Distance(startPos, endPos);
        while (timer < 1)
        {
    	    // The timer grows by speed divided by distance each second, so the trip takes distance
    	    // divided by speed. For example, 10 units at 5 per second takes 2 seconds.
    	    timer += Time.deltaTime / distance * _speed;
            Vector3 flatPos = Vector3.Lerp(startPos, endPos, timer);
            // Vector3.Lerp clamps the timer, so the last step lands exactly on endPos
            // horizontally. The curve's value sets the height between the two components of
            // yRange.
            transform.position = new Vector3(flatPos.x, Map.map(_arc.Evaluate(timer), 0f, 1f, yRange.y, yRange.x), flatPos.z);
            yield return 0f;
        }
    }
}
