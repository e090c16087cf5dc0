/*
 * Each frame, picks which screen side the listed canvas scalers match. On screens wider than 16:9
 * they follow height (value 1), otherwise width (value 0), and _flip swaps the two.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SixteenNineAdjuster : MonoBehaviour
{
    #region Values

    [SerializeField]
    private List<CanvasScaler> _scalers;

    [SerializeField]
    private bool _flip;

    #endregion

    #region Unity

    private void Update()
    {

        float currentWidth = 16f;
        float currentHeight = 9f;
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        // Example: 2560x1080 gives 2.37, above 1.78, so the scalers follow height. An exact 16:9
        // screen is not wider and takes the width branch.
        if ((screenWidth / screenHeight) > currentWidth / currentHeight)
        {
            foreach (var scaler in _scalers)
            {
                scaler.matchWidthOrHeight = _flip ? 0 : 1;
            }
        }
        else
        {
            foreach (var scaler in _scalers)
            {
                scaler.matchWidthOrHeight = _flip ? 1 : 0;
            }
        }
    }

    #endregion
}
