/*
 * Typed event classes that carry a mission or a mission step.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class MissionEvent : SecureEvent<MissionData>
{
    
}

public class MissionStepEvent : SecureEvent<MissionStepData>
{
    
}
