/*
 * Shows a ringing phone for the first player. ShowRinging adds an answer control with that
 * player's interact icon to their HUD_ExtraControls, starts the ring sound, and lets the element
 * display. HideRinging clears the controls, stops the sound and hides the element again.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using PRIDETIX.Common.Utility;
using PRIDETIX.Texto;

public class HUD_CellPhone : HUD_Element
{
  [SerializeField]
  private StudioEventEmitter _ringingSound;

  [SerializeField]
  private TextoData _answerTexto;

  bool _ringActive;

  [ContextMenu("RING")]
  public void ShowRinging()
  {
    HUD_ExtraControls extraControls = HUD.playerHUDs[Actor_Player.players[0]].GetElement<HUD_ExtraControls>();

    if (extraControls != null)
    {
      Sprite buttonSprite = Actor_Player.players[0].GetBehaviour<Actor_Input>().inputSystem_Character.deviceIndexPair.inputDeviceData.GetDeviceButtonIcon("Character.Interact");
      extraControls.AddControl(buttonSprite, (string)_answerTexto);
    }

    _ringingSound.Play();

    _ringActive = true;
  }

  public void HideRinging()
  {
    HUD_ExtraControls extraControls = HUD.playerHUDs[Actor_Player.players[0]].GetElement<HUD_ExtraControls>();

    if (extraControls != null)
    {
      // Clears every extra control, not just the answer entry.
      extraControls.ClearControls();
    }

    _ringingSound.Stop();
    _ringActive = false;
  }

  public override bool CanDisplay()
  {
    if (!_ringActive) return false;
    return base.CanDisplay();
  }
}
