/// <summary>
/// While any undestroyed freeze is in an actor's GravityFreezeGroup, gravity does not pull it.
/// </summary>
public class GravityFreeze
{
    public string name;

    public bool destroyed { get; private set; }

    public GravityFreeze(string name)
    {
        this.name = name;
    }

    public void Destroy()
    {
        destroyed = true;
    }
}
