// Stand-in for SimpleAnimation, Unity's playables-based animation component (outside code: Unity).
using UnityEngine;

/// <summary>
/// Keeps what it is told to play: the state name, whether it is playing and whether it loops.
/// No animation runs.
/// </summary>
public class SimpleAnimation : MonoBehaviour
{
    public bool playAutomatically = true;
    public bool loop = true;

    public bool isPlaying { get; private set; }
    public string currentState { get; private set; }

    private void OnEnable()
    {
        if (playAutomatically)
        {
            Play();
        }
    }

    /// <summary>Plays the default state.</summary>
    public void Play()
    {
        Play("Default");
    }

    public bool Play(string stateName)
    {
        currentState = stateName;
        isPlaying = true;
        return true;
    }

    public void SetLoop(bool value)
    {
        loop = value;
    }
}
