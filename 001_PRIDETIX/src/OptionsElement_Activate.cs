/// <summary>
/// Row that turns a select press into a call to the overridable Activate.
/// </summary>
public class OptionsElement_Activate : OptionsElement
{
    public override void ReceiveSelect()
    {
        base.ReceiveSelect();
        Activate();
    }

    protected virtual void Activate()
    {
        // override me
    }
}
