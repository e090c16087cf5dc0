/// <summary>
/// Enemy animation with the hit reaction disabled; every other trigger behaves as in
/// Actor_Animation_Enemy.
/// </summary>
public class Actor_Animation_Climbable : Actor_Animation_Enemy
{
    protected override void PlayGetHit(DamageInfo damageInfo)
    {
        // Deactivated
    }
}
