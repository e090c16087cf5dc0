/*
 * Toggle option bound to Settings.rumple. It loads the value on initialization, writes it back on
 * each change, and hides the parent of _rumbleText on start.
 */
using UnityEngine;


public class OptionsElement_Rumble : OptionsElement_Toggle
{
    [SerializeField]
    private GameObject
        _rumbleText,
        _vibrationText;



    protected override void Start()
    {
        base.Start();
        _rumbleText.transform.parent.gameObject.SetActive(false);
    }

    protected override void InitializeValue()
    {
        base.InitializeValue();
        _toggleIsActive = Settings.rumple;
    }

    protected override void ValueUpdated()
    {
        base.ValueUpdated();
        Settings.rumple = _toggleIsActive;
    }
}
