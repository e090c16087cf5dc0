/*
 * On Awake, sets an Image's sprite to the logo for the system language, using the Image on this
 * object when none is assigned.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.UI;

public class LogoAssigner : MonoBehaviour
{
    [SerializeField] private Image _logoImage = default;

    private void Awake()
    {
        if (_logoImage == null)
        {
            _logoImage = gameObject.GetComponent<Image>();
        }

        _logoImage.sprite = ScriptableObjectSingleton<LogoDatabase>.instance.GetSystemLanguageLogo().sprite;
    }
}
