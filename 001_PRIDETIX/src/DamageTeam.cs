/// <summary>
/// Team a damage source belongs to; Neutral, at value 0, is the default.
/// </summary>
public enum DamageTeam
{
    Neutral,
    Player1,
    Enemy,
    Player2
}
