/*
 * Moves a scroll icon down its parent track in step with a scroll position.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class GameMenu_ScrollBar : MonoBehaviour
{
    [SerializeField]
    private RectTransform _parent;
    [SerializeField]
    private RectTransform _scrollIcon;

    private float _minScroll;
    private float _maxScroll;

    private Vector2 _targetPos;

    public void Initiatlize(float minScroll, float maxScroll)
    {
        _minScroll = minScroll;
        _maxScroll = maxScroll;
        // x is captured once here, so later updates change only y.
        _targetPos.x = _scrollIcon.anchoredPosition.x;
    }

    public void UpdatePos(float currentScrollPos)
    {
        // Maps min to 0 at the top and max to the negative parent height; with a linear Map, 25 in
        // 0..100 on a 400-tall track gives -100.
        _targetPos.y = ExtraMath.Map(currentScrollPos, _minScroll, _maxScroll, 0, -_parent.sizeDelta.y);
        _scrollIcon.anchoredPosition = _targetPos;
    }
}
