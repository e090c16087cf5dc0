using UnityEngine;
using TMPro;

/// <summary>
/// The hud element that displays a 3 2 1 GO countdown for scoot
/// </summary>
public class HUD_Countdown : HUD_Element
{
	[SerializeField] private TextMeshProUGUI _numberText = null;
	[SerializeField] private GameObject _startText = null;

	
    /// <summary>
    /// Calls every frame by Unity's Update
    /// </summary>
    protected override void Update()
    {
        base.Update();


        if (CanDisplay())
        {
			// CanDisplay has already required a Scoot minigame, so this cast is not null here.
			var _minigameScoot = Minigames.currentMinigame as Minigame_Scoot;

			if (_minigameScoot.countdownTimer > 0f)
			{
				// Whole seconds are rounded up, so 2.3 s left shows "3". The clamp keeps a longer
				// timer from showing more than 4.
				_numberText.text = Mathf.Clamp(Mathf.CeilToInt(_minigameScoot.countdownTimer), 0, 4).ToString();
				_startText.SetActive(false);
			}
			else if (_minigameScoot.countdownTimer > -1f)
			{
				// For the first second after zero (timer between 0 and -1) the start text replaces
				// the number. After that, both are hidden.
				_numberText.text = "";
				_startText.SetActive(true);
			}
			else
			{
				_numberText.text = "";
				_startText.SetActive(false);
			}
        }
    }


    /// <summary>
    /// Calls when we ask HUD element whether or not it can be currently displayed, return false here to forbid showing it
    /// </summary>
    public override bool CanDisplay()
    {
        if (!Minigames.inMinigame) { return false; }
        if (!(Minigames.currentMinigame is Minigame_Scoot)) { return false; }

        return base.CanDisplay();
    }


}
