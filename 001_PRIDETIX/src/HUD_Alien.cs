/*
 * Drives the player's alien panel on the HUD every frame. It hides the panel when display is not
 * allowed, turns the health fraction into the positions of a sliding mask and a bubble emitter and
 * into particle strength, and fills the portrait, ability, button-prompt and four favourite images
 * from the actor's current transformation. AssignActorBehaviours must run before Update has
 * anything to read; while the transformation or player behaviour is missing, the images keep their
 * last sprites. The favourite slots consult the static Actor_Transformation.aliensEnabled table,
 * which all actors share.
 */
using PRIDETIX;
using UnityEngine;
using UnityEngine.UI;

public class HUD_Alien : HUD_Element
{
    [SerializeField]
    private GameObject _alienBox;
    [SerializeField]
    private Image _alienImage;
    [SerializeField]
    private Image _favoriteLeftImage;
    [SerializeField]
    private Image _favoriteRightImage;
    [SerializeField]
    private Image _favoriteUpImage;
    [SerializeField]
    private Image _favoriteDownImage;
    [SerializeField]
    private Sprite _noFavoriteSprite;
    [SerializeField]
    private Sprite _disabledFavoriteSprite;
    [SerializeField]
    private RectTransform _hpBarParent;
    [SerializeField]
    private RectTransform _hpBarMask;
    [SerializeField]
    private RectTransform _hpBar;
    [SerializeField]
    private ParticleSystem _edgeBubblesParticles;
    [SerializeField]
    private ParticleSystem _barBubbleParticles;
    [SerializeField]
    private RectTransform _barBubblesTransform;
    [SerializeField]
    private Image _ablityLeftImage;
    [SerializeField]
    private Image _abilityRightImage;
    [SerializeField]
    private Image _leftAbilityTriggerImage;
    [SerializeField]
    private Image _rightAbilityTriggerImage;

    /// <summary>
    /// Cached from the current actor in AssignActorBehaviours and null when the actor lacks that
    /// behaviour; Update null-checks the health, transformation and conversation references before
    /// use.
    /// </summary>
    private Actor_Input _input;
    private Actor_Transformation _transformation;
    private Actor_HealthAndDeath _healthAndDeath;
    private Actor_Conversation _conversation;


    /// <summary>
    /// Calls the base version first, then reads the four behaviours from _currentActor; until this
    /// runs, Update sees null references, so the bar sits at its zero-health position and no icons
    /// are set.
    /// </summary>
    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();

        _input = _currentActor.GetBehaviour<Actor_Input>();
        _transformation = _currentActor.GetBehaviour<Actor_Transformation>();
        _healthAndDeath = _currentActor.GetBehaviour<Actor_HealthAndDeath>();
        _conversation = _currentActor.GetBehaviour<Actor_Conversation>();
    }

    /// <summary>
    /// When this element is enabled/disabled using ignore cutscenes, do the other stuff
    /// </summary>
    public void SetActive(bool active)
    {
        // Only the health bar's parent is toggled; the alien box is left to Update, which sets it
        // from CanDisplay every frame and would override any change made here.
        _hpBarParent.gameObject.SetActive(active);
    }


    protected override void Update()
    {
        base.Update();

        // Only the box's visibility depends on CanDisplay; the health bar, particles and icons
        // below are still updated while it is hidden.
        if (CanDisplay())
        {
            _alienBox.SetActive(true);
        }
        else
        {
            _alienBox.SetActive(false);
        }

        // With no health behaviour the fraction stays 0, so the bar shows empty and the bar
        // bubbles stop emitting.
        float healthPercentage = 0;
        if (_healthAndDeath != null)
        {
            healthPercentage = _healthAndDeath.currentHealth / _healthAndDeath.maxHealth;
        }

        // Mathf.Lerp clamps the fraction to 0..1, so the mask slides between -185.5 at fraction 0
        // and -38 at fraction 1; at half health it sits at -111.75.
        _hpBarMask.anchoredPosition = new Vector2(Mathf.Lerp(-185.5f, -38, healthPercentage), 0);
        // The bubble emitter tracks the bar the same way: half health puts it at x = -38.55, with
        // y and z fixed.
        _barBubblesTransform.anchoredPosition3D = new Vector3(Mathf.Lerp(-73.6f, -3.5f, healthPercentage), -6.2f, -43);
        // Resets the bar's world position to its parent's each frame, so the bar itself does not
        // follow the mask's shift.
        _hpBar.position = _hpBarParent.position;

        // Unlike the Lerps above, radius and emission are not clamped: at 0.5 health the radius is
        // 0.5 and the rate multiplier 25, and at zero health the emitter produces nothing.
        ParticleSystem.ShapeModule shape = _barBubbleParticles.shape;
        shape.radius = healthPercentage;
        ParticleSystem.EmissionModule emission = _barBubbleParticles.emission;
        emission.rateOverTimeMultiplier = healthPercentage * 50;

        ParticleSystem.EmissionModule edgeEmission = _edgeBubblesParticles.emission;
        // Edge bubbles run below 95% health and are switched off from 0.95 upward, including a
        // full bar.
        if (healthPercentage >= 0.95f)
        {
            edgeEmission.enabled = false;
        }
        else
        {
            edgeEmission.enabled = true;
        }


        // Everything below needs a transformation behaviour; without one the particles keep their
        // last active state and the images their last sprites.
        if (_transformation != null)
        {
            // Both particle objects are hidden while the selection wheel is open and shown again
            // when it closes.
            if (_transformation.selectionWheelOpen)
            {
                _barBubbleParticles.gameObject.SetActive(false);
                _edgeBubblesParticles.gameObject.SetActive(false);
            }
            else
            {
                _barBubbleParticles.gameObject.SetActive(true);
                _edgeBubblesParticles.gameObject.SetActive(true);
            }

            // The player is read from the parent HUD's current actor; with no player behaviour
            // none of the images below are updated.
            Actor_Player player = _parentHud.currentActor.GetBehaviour<Actor_Player>();
            if (player != null)
            {
                // The lead player gets one sprite set and any other player the alternate set; an
                // ability image whose sprite is null in the chosen set is disabled rather than
                // left showing the previous alien's sprite.
                if (player.isLeadPlayer)
                {
                    _alienImage.sprite = _transformation.currentTransformation.alienData.icon;

                    if (_transformation.currentTransformation.alienData.ability1IconBen != null)
                    {
                        _ablityLeftImage.enabled = true;
                        _ablityLeftImage.sprite = _transformation.currentTransformation.alienData.ability1IconBen;
                    }
                    else
                    {
                        _ablityLeftImage.enabled = false;
                    }

                    if (_transformation.currentTransformation.alienData.ability2IconBen != null)
                    {
                        _abilityRightImage.enabled = true;
                        _abilityRightImage.sprite = _transformation.currentTransformation.alienData.ability2IconBen;
                    }
                    else
                    {
                        _abilityRightImage.enabled = false;
                    }
                }
                else
                {
                    _alienImage.sprite = _transformation.currentTransformation.alienData.iconKevin;

                    if (_transformation.currentTransformation.alienData.ability1IconKevin != null)
                    {
                        _ablityLeftImage.enabled = true;
                        _ablityLeftImage.sprite = _transformation.currentTransformation.alienData.ability1IconKevin;
                    }
                    else
                    {
                        _ablityLeftImage.enabled = false;
                    }

                    if (_transformation.currentTransformation.alienData.ability2IconKevin != null)
                    {
                        _abilityRightImage.enabled = true;
                        _abilityRightImage.sprite = _transformation.currentTransformation.alienData.ability2IconKevin;
                    }
                    else
                    {
                        _abilityRightImage.enabled = false;
                    }
                }

                // A null or empty ability ID hides the button prompt; otherwise its sprite is
                // looked up by that ID in the device data of the menu input system's device pair.
                if (string.IsNullOrEmpty(_transformation.currentTransformation.alienData.ability1IconID))
                {
                    _leftAbilityTriggerImage.enabled = false;
                }
                else
                {
                    _leftAbilityTriggerImage.enabled = true;
                    _leftAbilityTriggerImage.sprite = _input.inputSystem_Menu.deviceIndexPair.inputDeviceData.GetDeviceButtonIcon(_transformation.currentTransformation.alienData.ability1IconID);
                }

                if (string.IsNullOrEmpty(_transformation.currentTransformation.alienData.ability2IconID))
                {
                    _rightAbilityTriggerImage.enabled = false;
                }
                else
                {
                    _rightAbilityTriggerImage.enabled = true;
                    _rightAbilityTriggerImage.sprite = _input.inputSystem_Menu.deviceIndexPair.inputDeviceData.GetDeviceButtonIcon(_transformation.currentTransformation.alienData.ability2IconID);
                }

                // Each favourite slot has three outcomes: no favourite gives the no-favourite
                // sprite; a favourite whose aliensEnabled entry is true gives its icon from the
                // player's set; a favourite missing from the table or set to false gives the
                // disabled sprite.
                if (_transformation.leftFavorite == null)
                {
                    _favoriteLeftImage.sprite = _noFavoriteSprite;
                }
                else if (_transformation.leftFavorite != null && Actor_Transformation.aliensEnabled.ContainsKey(_transformation.leftFavorite) && Actor_Transformation.aliensEnabled[_transformation.leftFavorite])
                {
                    if (player.isLeadPlayer)
                    {
                        _favoriteLeftImage.sprite = _transformation.leftFavorite.icon;
                    }
                    else
                    {
                        _favoriteLeftImage.sprite = _transformation.leftFavorite.iconKevin;
                    }
                }
                else
                {
                    _favoriteLeftImage.sprite = _disabledFavoriteSprite;
                }

                // Right slot, same three-way rule as the left.
                if (_transformation.rightFavorite == null)
                {
                    _favoriteRightImage.sprite = _noFavoriteSprite;
                }
                else if (_transformation.rightFavorite != null && Actor_Transformation.aliensEnabled.ContainsKey(_transformation.rightFavorite) && Actor_Transformation.aliensEnabled[_transformation.rightFavorite])
                {
                    if (player.isLeadPlayer)
                    {
                        _favoriteRightImage.sprite = _transformation.rightFavorite.icon;
                    }
                    else
                    {
                        _favoriteRightImage.sprite = _transformation.rightFavorite.iconKevin;
                    }
                }
                else
                {
                    _favoriteRightImage.sprite = _disabledFavoriteSprite;
                }

                // Up slot, same three-way rule.
                if (_transformation.upFavorite == null)
                {
                    _favoriteUpImage.sprite = _noFavoriteSprite;
                }
                else if (_transformation.upFavorite != null && Actor_Transformation.aliensEnabled.ContainsKey(_transformation.upFavorite) && Actor_Transformation.aliensEnabled[_transformation.upFavorite])
                {
                    if (player.isLeadPlayer)
                    {
                        _favoriteUpImage.sprite = _transformation.upFavorite.icon;
                    }
                    else
                    {
                        _favoriteUpImage.sprite = _transformation.upFavorite.iconKevin;
                    }
                }
                else
                {
                    _favoriteUpImage.sprite = _disabledFavoriteSprite;
                }

                // Down slot, same three-way rule.
                if (_transformation.downFavorite == null)
                {
                    _favoriteDownImage.sprite = _noFavoriteSprite;
                }
                else if (_transformation.downFavorite != null && Actor_Transformation.aliensEnabled.ContainsKey(_transformation.downFavorite) && Actor_Transformation.aliensEnabled[_transformation.downFavorite])
                {
                    if (player.isLeadPlayer)
                    {
                        _favoriteDownImage.sprite = _transformation.downFavorite.icon;
                    }
                    else
                    {
                        _favoriteDownImage.sprite = _transformation.downFavorite.iconKevin;
                    }
                }
                else
                {
                    _favoriteDownImage.sprite = _disabledFavoriteSprite;
                }
            }
        }
    }

    /// <summary>
    /// Should the element be displayed given all needed conditions
    /// </summary>
    public override bool CanDisplay()
    {
        // A conversation that has stopped gameplay hides the panel whatever the base conditions
        // say; otherwise the base rules decide.
        if (_conversation != null && _conversation.gameplayStopped)
        {
            return false;
        }

        return base.CanDisplay();
    }
}
