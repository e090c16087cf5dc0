/*
 * One pin on the fast-travel map. It is shown only if its saved value marks it unlocked, swaps its
 * sprite and fades its label when selected or deselected, and flashes red on an invalid choice.
 * TravelNav links pins in four directions and resolves movement, passing over at most one locked
 * pin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameMenu_FastTravelLocation : MonoBehaviour
{
    public bool active
    {
        get;
        private set;
    }
    public PositionData posData;
    public Image pin;
    public TextMeshProUGUI text;
    public TravelNav nav;

    private IEnumerator _fadeRoutine;
    private IEnumerator _flashRoutine;

    CanvasGroup _cg;

    private void Awake()
    {
        _cg = text.GetComponent<CanvasGroup>();
        // The label starts hidden until Select fades it in.
        _cg.alpha = 0;
        // The pin is unlocked when the saved value keyed by its position's name equals 1; locked
        // pins deactivate their whole object.
        active = (CustomValues.GetCustomValue("FastTravel." + posData.name) == 1);
        gameObject.SetActive(active);
    }

    public void Select(Sprite newSprite)
    {
        pin.sprite = newSprite;
        FadeTextRoutine(1);
    }

    public void Deselect(Sprite newSprite)
    {
        pin.sprite = newSprite;
        FadeTextRoutine(0);
    }

    public void Invalid()
    {
        // A running flash is stopped so that repeated invalid presses restart it instead of
        // stacking.
        if (_flashRoutine != null)
        {
            StopCoroutine(_flashRoutine);
        }

        // Lerps the pin's colour between white and red along the pingPong curve; the callback
        // clears the field when it ends.
        _flashRoutine = pin.LerpColor(ScriptableObjectSingleton<AnimationCurves>.instance.pingPong, Color.white, Color.red, 4f, () =>
        {
            _flashRoutine = null;
        });

        // Unity can't start a coroutine on an inactive object, so locked pins skip the flash.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(_flashRoutine);
        }
    }

    private void FadeTextRoutine(float goal)
    {
        if(_fadeRoutine != null)
        {
            StopCoroutine(_fadeRoutine);
        }

        // The fade starts from the current alpha, so an interrupted fade carries on from where it
        // stopped; the label offset is (0, -10) when fading to 1 and (0, 0) when fading to 0.
        _fadeRoutine = _cg.MoveFadeScale(text.rectTransform, ScriptableObjectSingleton<AnimationCurves>.instance.easeOut, _cg.alpha, goal, new Vector2(0, -10 * goal), Vector3.one, Vector3.one, 4f, () =>
         {
             _fadeRoutine = null;
         });
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(_fadeRoutine);
        }
    }
}

[Serializable]
public class TravelNav
{
    public enum Direction
    {
        up,
        down,
        left,
        right
    }

    public GameMenu_FastTravelLocation up;
    public GameMenu_FastTravelLocation down;
    public GameMenu_FastTravelLocation left;
    public GameMenu_FastTravelLocation right;

    /// <summary>
    /// Returns the neighbour in that direction if it is unlocked; if it is locked, looks one more
    /// step the same way. For example, if up is locked B and B's up is unlocked C, it returns C; if
    /// C is also locked, or there is no neighbour, it returns null.
    /// </summary>
    public GameMenu_FastTravelLocation GetLocation (Direction direction)
    {
        if(direction == Direction.up && up != null)
        {
            if(up.active == true)
            {
                return up;
            }
            else if(up.nav.up != null && up.nav.up.active == true)
            {
                return up.nav.up;
            }
        }
        else if (direction == Direction.down && down != null)
        {
            if (down.active == true)
            {
                return down;
            }
            else if (down.nav.down != null && down.nav.down.active == true)
            {
                return down.nav.down;
            }
        }
        else if (direction == Direction.left && left != null)
        {
            if (left.active == true)
            {
                return left;
            }
            else if (left.nav.left != null && left.nav.left.active == true)
            {
                return left.nav.left;
            }
        }
        else if (direction == Direction.right && right != null)
        {
            if (right.active == true)
            {
                return right;
            }
            else if (right.nav.right != null && right.nav.right.active == true)
            {
                return right.nav.right;
            }
        }
        return null;
    }
}
