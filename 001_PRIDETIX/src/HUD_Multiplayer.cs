/*
 * Fits the HUD content to one player's part of the screen by setting the scaler's offsets from the
 * canvas width.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_Multiplayer : HUD_Element
{
    [SerializeField] private RectTransform _canvasRect = null;
    [SerializeField] private RectTransform _scaler = null;

    public void SetUIScaling(int numPlayers, int playerIndex)
    {
        if(numPlayers == 1)
        {
            _scaler.offsetMin = Vector2.zero;
            _scaler.offsetMax = Vector2.zero;
        }
        else if(numPlayers == 2)
        {
            if(playerIndex == 0)
            {
                _scaler.offsetMin = Vector2.zero;
                // For example, on a 1920-wide canvas player 0 has its right edge pulled in by 960
                // and player 1 has its left edge pushed out by 960. Other counts and indices leave
                // the offsets as they are.
                _scaler.offsetMax = new Vector2(-_canvasRect.rect.width * 0.5f, 0.0f);
            }
            else if(playerIndex == 1)
            {
                _scaler.offsetMin = new Vector2(_canvasRect.rect.width * 0.5f, 0.0f);
                _scaler.offsetMax = Vector2.zero;
            }
        }
    }

    public void DisableUI()
    {
        // Pushing the left edge 10000 units to the right moves the content off the canvas.
        _scaler.offsetMin = new Vector2(10000.0f, 0.0f);
        _scaler.offsetMax = Vector2.zero;
    }
}
