// Stand-in for PathCreation.EndOfPathInstruction (outside code: PathCreation asset).
namespace PathCreation
{
    /// <summary>What a distance or time past either end of a path does.</summary>
    public enum EndOfPathInstruction
    {
        Loop,
        Reverse,
        Stop
    }
}
