/// <summary>
/// Enemy kinds, from Simple1 at value 0 through Miniboss at 9.
/// </summary>
public enum EnemyType
{
    Simple1,
    Simple2,
    Shield,
    Slicer,
    Flyer,
    Warper,
    Climable,
    Stacker,
    Hex,
    Miniboss
}
