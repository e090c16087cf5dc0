using PRIDETIX.Common.Input;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current input device's icon for an input id (e.g. "Character.Jump") on an image,
/// again whenever the id is overridden or the object is enabled.
/// </summary>
public class InputIconAssigner : MonoBehaviour
{
    [SerializeField] private Image _image = null;
    [SerializeField] private string _iconId = "";

    public Image image { get { return _image; } }

    private void OnEnable()
    {
        AssignIcon();
    }

    public void OverrideIconId(string newIconId)
    {
        _iconId = newIconId;
        AssignIcon();
    }

    private void AssignIcon()
    {
        if (_image == null || string.IsNullOrEmpty(_iconId))
            return;

        InputDeviceData device = ScriptableObjectSingleton<ApplicationConfigData>.instance.GetCurrentInputDevice(true);
        if (device != null)
            _image.sprite = device.GetDeviceButtonIcon(_iconId);
    }
}
