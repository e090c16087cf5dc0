/// <summary>
/// One reason for time to stand still; time runs again once every freeze added to GameTime is
/// destroyed.
/// </summary>
public class GameTimeFreeze
{
    public string name { get; private set; }

    public GameTimeFreeze(string name)
    {
        this.name = name;
    }

    public void Destroy()
    {
        GameTime.RemoveTimeFreeze(this);
    }
}
