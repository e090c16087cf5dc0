/*
 * Shows a banner with a location's name and icon, slid between a hidden and a shown anchored
 * height. EnterLocation fills the text and image, then starts a coroutine that slides in along one
 * curve, holds, and slides out along another. Initialize must run first, because it records the
 * base font and parks the box at the hidden height.
 */
using PRIDETIX.Common.Utility;
using PRIDETIX.Texto;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUD_Location : HUD_Element
{
    [SerializeField] private RectTransform _locationBox = null;
    [SerializeField] private Image _locationImage = null;
    [SerializeField] private TextMeshProUGUI _locationText = null;
    [SerializeField] private Vector2 _minMaxHeight = Vector2.zero;
    [SerializeField] private AnimationCurve _enterCurve = null;
    [SerializeField] private AnimationCurve _exitCurve = null;
    [SerializeField] private float _enterExitLength = 0.0f;
    [SerializeField] private float _onScreenLength = 0.0f;

    private TMP_FontAsset _baseFont = null;
    private Material _baseMaterial = null;

    /// <summary>
    /// The captured font and material are reapplied through TextoAutoAssigner on every
    /// EnterLocation call.
    /// </summary>
    public override void Initialize(HUD newParentHud)
    {
        base.Initialize(newParentHud);

        //Store base fonts
        _baseFont = _locationText.font;
        _baseMaterial = _locationText.fontSharedMaterial;

        //Hide
        _locationBox.anchoredPosition = new Vector2(0.0f, _minMaxHeight.x);
    }

    public void EnterLocation(TriggerObject_NamedLocation namedLocation)
    {
        TextoAutoAssigner.AssignFont(_locationText, _baseFont, _baseMaterial);

        //Change text
        _locationText.text = namedLocation.locationName.GetLine();

        //Change image
        _locationImage.sprite = namedLocation.icon;

        //Animate
        StartCoroutine(ShowLocationRoutine());
    }

    private IEnumerator ShowLocationRoutine()
    {
        //Enter
        float timer = 0.0f;
        while (timer < 1.0f)
        {
            // The timer is a 0 to 1 fraction of _enterExitLength. With a length of 0.5 it grows by
            // twice deltaTime each frame. LerpUnclamped lets curve values outside 0 to 1 overshoot
            // the two heights.
            timer += Time.deltaTime / _enterExitLength;

            _locationBox.anchoredPosition = new Vector2(0.0f, Mathf.LerpUnclamped(_minMaxHeight.x, _minMaxHeight.y, _enterCurve.Evaluate(timer)));
            yield return 0;
        }
        // The last step can push timer past 1, so the box is snapped exactly to the shown height.
        _locationBox.anchoredPosition = new Vector2(0.0f, _minMaxHeight.y);

        //Wait
        yield return new WaitForSeconds(_onScreenLength);

        //Exit
        timer = 0.0f;
        while (timer < 1.0f)
        {
            timer += Time.deltaTime / _enterExitLength;

            _locationBox.anchoredPosition = new Vector2(0.0f, Mathf.LerpUnclamped(_minMaxHeight.y, _minMaxHeight.x, _exitCurve.Evaluate(timer)));
            yield return 0;
        }
        // The box is snapped to the hidden height for the same reason.
        _locationBox.anchoredPosition = new Vector2(0.0f, _minMaxHeight.x);

        yield return 0;
    }
}
