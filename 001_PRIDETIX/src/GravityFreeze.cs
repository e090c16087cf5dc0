/// <summary>
/// While any undestroyed freeze is in an actor's GravityFreezeGroup, gravity does not pull it.
/// </summary>
public class GravityFreeze
{
    public string tag;

    public bool destroyed { get; private set; }

    public GravityFreeze(string tag)
    {
        this.tag = tag;
    }

    public void Destroy()
    {
        destroyed = true;
    }
}
