using UnityEngine;

/// <summary>
/// Put on an attack whose animation is driven by an integer animator parameter over one of its
/// ranges instead of an override clip.
/// </summary>
public class Attack_CustomAnimation : MonoBehaviour
{
    [SerializeField] private string _parameter;
    [SerializeField] private AttackAction_Range _attackRange;

    public string parameter => _parameter;
    public AttackAction_Range attackRange => _attackRange;
}
