/*
 * Map marker for one FastTravelPoint. It places itself from the point's world position, shows
 * hover state by color and a pulsing scale, and starts travel when activated.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class FastTravelPointUI : MonoBehaviour
{
    [SerializeField] private Color _hoveringColor;
    [SerializeField] private Color _notHoveringColor;
    [SerializeField] private UnityEngine.UI.Image _image;
    
    private bool _hovering = false;
    
    private FastTravelPoint _fastTravelPoint;
    
    public void InitializeFromFastTravelPoint(FastTravelPoint fastTravelPoint)
    {
        // World z and x become map x and y, scaled by 0.12: a point at world (10, 0, 50) lands at
        // (-6, 1.2).
        _fastTravelPoint = fastTravelPoint;
        // Set the position correctly
        GetComponent<RectTransform>().anchoredPosition = new Vector2(-_fastTravelPoint.transform.position.z, _fastTravelPoint.transform.position.x) * 0.12f;
    }

    public void SetHovering()
    {
        _hovering = true;
        _image.color = _hoveringColor;
    }

    public void SetNotHovering()
    {
        _hovering = false;
        _image.color = _notHoveringColor;
        transform.localScale = Vector3.one;
    }

    public void ActivateFastTravelPoint(Actor controlActor)
    {
        _fastTravelPoint.TravelToPoint();
    }

    private void Update()
    {
        if (_hovering)
        {
            // Scale swings between 0.75 and 1.25 on unscaled time, so it keeps pulsing while time
            // scale is zero.
            transform.localScale = Vector3.one * ExtraMath.Map(Mathf.Sin(Time.unscaledTime * 10),
                -1, 1, 0.75f, 1.25f);
        }
    }
}
