/*
 * Places a pulsing icon on the HUD over the world point that the actor's alien ability detection
 * reports, showing the detected alien's icon once it is unlocked and a mystery sprite before that.
 * Initialize caches the canvas RectTransform used for projection, and AssignActorBehaviours caches
 * the actor's behaviours. Each Update first picks the sprite, then projects the point and eases
 * the scale. When no enabled alien is reported, the sprite is left unchanged and the icon shrinks
 * toward zero.
 */
using PRIDETIX;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.UI;

public class HUD_AlienAbilityDetection : HUD_Element
{
    [SerializeField]
    private Image _iconImage;
    [SerializeField]
    private Sprite _mysterySprite;

    private RectTransform _canvasRectTransform;
    private Actor_Conversation _conversation;
    private Actor_AlienAbilityDetection _alienAbilityDetection;
    private Actor_Transformation _transformation;
    private Actor_Player _player;


    public override void Initialize(HUD newParentHud)
    {
        base.Initialize(newParentHud);

        _canvasRectTransform = _parentHud.canvas.GetComponent<RectTransform>();
    }

    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();

        _conversation = _currentActor.GetBehaviour<Actor_Conversation>();
        _alienAbilityDetection = _currentActor.GetBehaviour<Actor_AlienAbilityDetection>();
        _player = _currentActor.GetBehaviour<Actor_Player>();
        _transformation = _currentActor.GetBehaviour<Actor_Transformation>();
    }

    protected override void Update()
    {
        base.Update();

        UpdateImageVisuals();
        PositionAndScaleImage();
    }

    private void UpdateImageVisuals()
    {
        // The sprite changes only when an enabled alien is reported; the aliensEnabled and
        // aliensUnlocked indexers need that alien to be a key in both tables.
        if (_player != null && _alienAbilityDetection != null && _alienAbilityDetection.displayedAlien != null && Actor_Transformation.aliensEnabled[_alienAbilityDetection.displayedAlien])
        {
            if (Actor_Transformation.aliensUnlocked[_alienAbilityDetection.displayedAlien])
            {
                if (_player.isLeadPlayer)
                {
                    // Comparing first skips reassigning a sprite that is already shown.
                    if(_iconImage.sprite != _alienAbilityDetection.displayedAlien.icon)
                    {
                        _iconImage.sprite = _alienAbilityDetection.displayedAlien.icon;
                    }
                }
                else
                {
                    if (_iconImage.sprite != _alienAbilityDetection.displayedAlien.iconKevin)
                    {
                        _iconImage.sprite = _alienAbilityDetection.displayedAlien.iconKevin;
                    }
                }
            }
            else
            {
                _iconImage.sprite = _mysterySprite;
            }
        }
    }

    private void PositionAndScaleImage()
    {
        if(_alienAbilityDetection != null)
        {
            // Viewport coordinates run 0..1; scaling by the canvas size and subtracting half makes
            // them relative to the canvas centre, so x = 0.75 on a 1920-wide canvas becomes 480. A
            // point behind the camera (z ≤ 0) leaves the icon where it was.
            Vector3 pos = _parentHud.currentCamera.WorldToViewportPoint(_alienAbilityDetection.worldIconPosition);

            if (pos.z > 0)
            {
                pos.x *= _canvasRectTransform.rect.width;
                pos.x -= (_canvasRectTransform.rect.width) / 2;
                pos.y *= _canvasRectTransform.rect.height;
                pos.y -= (_canvasRectTransform.rect.height) / 2;

                _iconImage.rectTransform.anchoredPosition = pos;
            }

            if (_alienAbilityDetection.displayedAlien != null && Actor_Transformation.aliensEnabled[_alienAbilityDetection.displayedAlien])
            {
                // The target scale swings between 0.875 and 1.125 with sin(8t); a lerp factor of
                // 20 × deltaTime closes about a third of the gap per frame at 60 fps.
                _iconImage.transform.localScale = Vector3.Lerp(_iconImage.transform.localScale, Vector3.one * ExtraMath.Map(Mathf.Sin(Time.time * 8), -1, 1, 0.875f, 1.125f), 20 * Time.deltaTime);
            }
            else
            {
                _iconImage.transform.localScale = Vector3.Lerp(_iconImage.transform.localScale, Vector3.zero, 20 * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Should the element be displayed given all needed conditions
    /// </summary>
    public override bool CanDisplay()
    {
        if (_conversation != null && _conversation.gameplayStopped)
        {
            return false;
        }

        return base.CanDisplay();
    }
}
