/// <summary>
/// Surface kinds, from Earth at value 0 through Water at 4; Earth is the default.
/// </summary>
public enum SurfaceType
{
    Earth,
    Pavement,
    Wood,
    Snow,
    Water
}
