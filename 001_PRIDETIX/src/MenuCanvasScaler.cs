using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the canvas scalers' match mode every frame from the screen aspect ratio, so the pages and
/// header never flip back and forth near the 16:9 threshold.
/// </summary>
public class MenuCanvasScaler : MonoBehaviour
{
    [SerializeField] private CanvasScaler _pagesScaler;
    [SerializeField] private CanvasScaler _headerScaler;
    [SerializeField] private RectTransform _canvasTransform;
    [SerializeField] private Canvas _bgCanvas;
    private void Update()
    {
        // Because the canvas scaler has a bug where it bounces back and forth when it's close to the threshold...
        // We can do it ourselves to ensure it stays steady on either side :)
        float hardcodedWidth = 16;
        float hardcodedHeight = 9;
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        // Wider than 16:9 matches height (1), otherwise width (0). Example: 2560x1080 gives 2.37 >
        // 1.78, so height-based.
        bool widthBased = (screenWidth / screenHeight) > (hardcodedWidth / hardcodedHeight);
        if (widthBased)
        {
            _headerScaler.matchWidthOrHeight = 1;
            _pagesScaler.matchWidthOrHeight = 1;
        }
        else
        {
            _headerScaler.matchWidthOrHeight = 0;
            _pagesScaler.matchWidthOrHeight = 0;
        }

        // Keeps the background canvas exactly the size of the main canvas rect after any rescale.
        _bgCanvas.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _canvasTransform.rect.width);
        _bgCanvas.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _canvasTransform.rect.height);
    }
}
