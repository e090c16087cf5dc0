/*
 * Builds a per-frame debug text holding allocated memory and an averaged frame rate. DisplayText
 * appends lines to the current buffer. Each update first moves that buffer to _lastDebugInfo and
 * starts an empty one, so text added between updates is what the next frame keeps.
 */
using UnityEngine;
using UnityEngine.Profiling;

public class Actor_Debug : ActorBehaviour
{
    //Debug info.
    private string _lastDebugInfo;

    private string _debugInfo;


    private bool _clear;

    private float _timeUntilMemory;

    private float _memoryOutput;


    //HUD FPS stuff.
    private int[] _framerates;

    private int _framerateIndex;

    /// <summary>
    /// Displays given text.
    /// </summary>
    /// <param name="text"> Text to display. </param>
    public void DisplayText(string text)
    {
        _debugInfo = _debugInfo + text + "\n";
    }

    private void OnGUI()
    {
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        _framerates = new int[30];
    }

    public override void UpdateBehaviour()
    {
        //Reset debug info.
        _lastDebugInfo = _debugInfo;
        _debugInfo = "";

        if (_timeUntilMemory < 0.0f)
        {
            _timeUntilMemory = 1.0f;
            // Sampled about once per second. Integer division by 1048576 gives whole mebibytes,
            // dropping the remainder.
            _memoryOutput = Profiler.GetTotalAllocatedMemoryLong() / 1048576L;
        }
        else
        {
            _timeUntilMemory -= Time.unscaledDeltaTime;
        }

        //Getting FPS.
        _framerates[_framerateIndex] = Mathf.RoundToInt(1f / Time.unscaledDeltaTime);
        // A ring of 30 samples. The average uses integer division, and until 30 frames have passed
        // the unfilled zero slots pull it down.
        _framerateIndex = (_framerateIndex + 1) % _framerates.Length;

        int fpsSum = 0;
        foreach (int framerate in _framerates)
        {
            fpsSum += framerate;
        }
        fpsSum = fpsSum / _framerates.Length;

        //Drawing info.
        DisplayText(string.Format("Memory Used: {0:n}", _memoryOutput));

        DisplayText(string.Format("FPS: {0}", fpsSum));
    }
}
