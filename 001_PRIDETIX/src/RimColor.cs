/*
 * RimColorChange is one rim highlight request with a colour, amount, priority and tag. Its Destroy
 * fires destroyEvent at most once. RimColorChangeGroup keeps its requests sorted by descending
 * priority and listens for each request's destroyEvent to drop it. GetRimColor returns the first
 * entry, which is the highest priority, or null when the group is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using PRIDETIX.Common.Utility;

public class RimColorChange
{
    public class RimColorChangeEvent : PRIDETIX.Common.Utility.SecureEvent<RimColorChange>
    {
    }



    //////////////////////////////////////////////////////////////////
    public Color color;
    public float amount;
    public RimColorChangeEvent destroyEvent = new RimColorChangeEvent();
    public bool destroyed;
    public string tag;
    public RimColorChangePriorityLevel priorityLevel;

    //////////////////////////////////////////////////////////////////
    public RimColorChange(string newTag, RimColorChangePriorityLevel priority, Color newColor, float newAmount)
    {
        destroyEvent = new RimColorChangeEvent();
        tag = newTag;
        color = newColor;
        amount = newAmount;
        priorityLevel = priority;
    }

    //////////////////////////////////////////////////////////////////
    public void Destroy()
    {
        // The destroyed flag means repeated Destroy calls notify listeners only once.
        if (!destroyed)
        {
            destroyed = true;
            destroyEvent.Invoke(this);
        }
    }

}

//////////////////////////////////////////////////////////////////
public class RimColorChangeGroup
{
    private List<RimColorChange> _rimColorChanges;
    public List<RimColorChange> rimColorChanges { get { return _rimColorChanges; } }
    //////////////////////////////////////////////////////////////////
    public RimColorChangeGroup()
    {
        _rimColorChanges = new List<RimColorChange>();
    }

    //////////////////////////////////////////////////////////////////
    public void AddRimColorChange(RimColorChange rimColorChange)
    {
        if (!_rimColorChanges.Contains(rimColorChange))
        {
            _rimColorChanges.Add(rimColorChange);
            // The comparator compares y to x, so higher priority levels come first. List.Sort is
            // not stable, so the order among equal priorities is not guaranteed.
            _rimColorChanges.Sort((RimColorChange x, RimColorChange y) => { return y.priorityLevel.CompareTo(x.priorityLevel); });
            // Lets the group drop the change as soon as its owner destroys it.
            rimColorChange.destroyEvent.AddListener(RimColorChangeDestroyed);
        }
    }

    //////////////////////////////////////////////////////////////////
    public RimColorChange GetRimColor()
    {
        if (_rimColorChanges.Count > 0)
        {
            // The highest-priority change after sorting, or null when the list is empty.
            return _rimColorChanges[0];
        }
        return null;
    }

    //////////////////////////////////////////////////////////////////
    private void RimColorChangeDestroyed(RimColorChange rimColorChange)
    {
        // Removing an entry that is absent leaves the list unchanged.
        _rimColorChanges.Remove(rimColorChange);
    }
}
