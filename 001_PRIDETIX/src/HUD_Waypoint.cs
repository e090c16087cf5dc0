/*
 * Holds one on-screen waypoint marker's icon, edge arrow and distance label, plus the Waypoint it
 * tracks, which Initialize sets after the marker is instantiated.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUD_Waypoint : MonoBehaviour
{
    [SerializeField] Image _waypointImage = null;
    [SerializeField] Image _arrowImage = null;
    [SerializeField] TextMeshProUGUI _distanceText = null;

    public Image waypointImage { get { return _waypointImage; } }
    public Image arrowImage { get { return _arrowImage; } }
    public TextMeshProUGUI distanceText { get { return _distanceText; } }

    public Waypoint waypoint { get; private set; } = null;

    public void Initialize( Waypoint newWaypoint )
    {
        waypoint = newWaypoint;
    }
}
