/// <summary>
/// A named SecureEvent type whose listeners each receive a GrindRail.
/// </summary>
public class GrindEvent : PRIDETIX.Common.Utility.SecureEvent<GrindRail>
{
}
