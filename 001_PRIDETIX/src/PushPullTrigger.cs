/*
 * Fires its game events once, when its assigned box is on this trigger's grid cell and no player
 * is grabbing. The grid calls Initialize and SetCurrentCoords at Start, and Update then compares
 * the box's currentCoords with those coords every frame. Move sets currentCoords at the start of
 * the slide, so the match can happen while the box is still animating.
 */
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Interaction;
using UnityEngine;

public class PushPullTrigger : MonoBehaviour
{
    /// <summary>
    /// Only this one box counts. Other boxes on the cell do nothing, and with no box assigned the
    /// trigger never fires.
    /// </summary>
    [SerializeField] private PushPullBox _box = default;
    [SerializeField] private System.Collections.Generic.List<GameEventTrigger> _gameEventTriggers = default;

    private PushPullGrid _parentGrid = default;
    private Vector2Int _currentCoords = default;

    private bool _triggered = false;

    public void Initialize(PushPullGrid parentGrid)
    {
        _parentGrid = parentGrid;
    }

    public void SetCurrentCoords(Vector2Int currentCoords)
    {
        _currentCoords = currentCoords;
    }

    private void Update()
    {
        if(_triggered == false && _box != null)
        {
            if(_box.currentCoords == _currentCoords)
            {
                bool triggerObject = true;
                // Any player whose Actor_PushPull reports grabbing delays the trigger. The check
                // repeats each frame until everyone lets go.
                foreach(Actor a in Actor_Player.players)
                {
                    Actor_PushPull actorPushPull = a.GetBehaviour<Actor_PushPull>();
                    if(actorPushPull != null)
                    {
                        if(actorPushPull.grabbing)
                        {
                            triggerObject = false;
                        }
                    }
                }

                if(triggerObject)
                {
                    Trigger();
                }
            }
        }
    }

    private void Trigger()
    {
        // Set before executing the events, so the trigger fires only once.
        _triggered = true;
        GameEventManager.Execute(_gameEventTriggers);
    }

    private void OnDrawGizmos()
    {
        // The gizmo cube is one unit in the trigger's own space, so it follows its position,
        // rotation and scale.
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.localScale);
        Gizmos.color = new Color(1.0f, 0.92f, 0.016f, 0.333f);
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
    }
}
