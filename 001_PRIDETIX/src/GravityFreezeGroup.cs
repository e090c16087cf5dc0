using System.Collections.Generic;

/// <summary>
/// The gravity freezes held on an actor; gravity is frozen while any is not destroyed.
/// </summary>
public class GravityFreezeGroup
{
    private readonly List<GravityFreeze> _freezes = new List<GravityFreeze>();

    public void AddGravityFreeze(GravityFreeze freeze)
    {
        if (freeze != null && !freeze.destroyed && !_freezes.Contains(freeze))
            _freezes.Add(freeze);
    }

    public bool GravityFrozen()
    {
        _freezes.RemoveAll(f => f.destroyed);
        return _freezes.Count > 0;
    }
}
