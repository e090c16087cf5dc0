/// <summary>
/// A wanted yaw angle in degrees with its priority and smoothing (hundredths of a second; zero or
/// less snaps), kept by a RotationSourceGroup until destroyed.
/// </summary>
public class RotationSource
{
    public float rotation;
    public RotationPriorityLevel priority;
    public string tag;
    public float smoothing;

    public bool destroyed { get; private set; }

    public RotationSource(float rotation, RotationPriorityLevel priority, string tag, float smoothing = 10f)
    {
        this.rotation = rotation;
        this.priority = priority;
        this.tag = tag;
        this.smoothing = smoothing;
    }

    public void Destroy()
    {
        destroyed = true;
    }
}
