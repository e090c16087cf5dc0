using PRIDETIX.Common.Utility;

/// <summary>
/// Raised with the attack instance that just started.
/// </summary>
public class AttackEvent : SecureEvent<Attack>
{

}
