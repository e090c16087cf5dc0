/*
 * Shows the controller help page that matches the active input device. Awake hides every page, and
 * each frame a page is shown only if its device list contains the device ApplicationConfigData
 * reports as current.
 */
using UnityEngine;
using PRIDETIX.Common.Input;
using PRIDETIX.Common.Utility;
using System.Collections.Generic;

using GameObject = UnityEngine.GameObject;

public class Subpage_Controller : MonoBehaviour
{
    #region Nested

    [System.Serializable]
    public class ControllerPage
    {
        public GameObject parentObject;
        public List<InputDeviceData> inputDevices;
    }

    #endregion

    #region Values

    [SerializeField]
    private List<ControllerPage> _controllerPages;

    #endregion

    #region Unity

    private void Awake()
    {
        foreach (var page in _controllerPages)
        {
            page.parentObject.SetActive(false);
        }
    }

    private void Update()
    {
        var inputDevice = ScriptableObjectSingleton<ApplicationConfigData>.instance.GetCurrentInputDevice();
        foreach (var page in _controllerPages)
        {
            // A device listed on several pages shows all of them, and one listed on none leaves
            // every page hidden.
            var inside = page.inputDevices.Contains(inputDevice);
            page.parentObject.SetActive(inside);
        }
    }

    #endregion
}
