/// <summary>
/// Toggle row mirroring Camera_TrailerTools.trailerToolsEnabled; each value update spawns or
/// removes the trailer tools to match, including the update the toggle base runs on Start.
/// </summary>
public class OptionsElement_CameraMode : OptionsElement_Toggle
{
    protected override void InitializeValue()
    {
        base.InitializeValue();
        _toggleIsActive = Camera_TrailerTools.trailerToolsEnabled;
    }

    protected override void ValueUpdated()
    {
        base.ValueUpdated();
        
        if (_toggleIsActive)
        {
            Camera_TrailerTools.SpawnTrailerTools();
        }
        else
        {
            Camera_TrailerTools.RemoveTrailerTools();
        }
    }
}
