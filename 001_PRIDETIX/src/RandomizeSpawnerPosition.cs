/*
 * Every frame, moves the spawner to a random point within _radius on the flat plane around a
 * randomly chosen player, raised by the center point's height. With no players it centers on the
 * world origin. The gizmo circle is drawn around the spawner's parent instead.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class RandomizeSpawnerPosition : MonoBehaviour
{
    [SerializeField]
    private Vector3 _centerPoint;

    [SerializeField]
    private Transform _spawner;
    [SerializeField]
    private float _radius;

    void Update()
    {
        Vector3 pos = Vector3.zero;
        if (Actor_Player.players != null && Actor_Player.players.Count > 0)
        {
            pos = Actor_Player.players.Random().transform.position;
        }
        pos.y += _centerPoint.y;
        Vector2 randomPos = UnityEngine.Random.insideUnitCircle;
        _spawner.position = pos + new Vector3(randomPos.x, 0, randomPos.y) * _radius;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        PRIDETIX.Common.Utility.DebugExtension.DrawCircle(_spawner.parent.transform.position, _radius);
    }
}
