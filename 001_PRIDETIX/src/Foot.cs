/// <summary>
/// Names the left or right foot; Left, at value 0, is the default.
/// </summary>
public enum Foot
{
    Left,
    Right
}
