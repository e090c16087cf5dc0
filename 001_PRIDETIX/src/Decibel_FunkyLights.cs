/*
 * Beat-synced stage light. It starts with a random colour. From the first DecibelPuzzle beat on,
 * it advances _timer so that the timer fills over two beat lengths; when it passes 1, the light
 * takes a new colour and a new random heading. Every frame its intensity follows _pulseCurve
 * evaluated at _timer.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Decibel_FunkyLights : MonoBehaviour
{
    [SerializeField] private Light _light;
    [SerializeField] private float _maxIntensity;
    [SerializeField] private AnimationCurve _pulseCurve;
    [SerializeField] private List<Color> _colors;

    private float _timer;
    private bool _beatInitialized;
    private int _previousColor;

    private void Start()
    {
        _light.color = _colors.Random();

        DecibelPuzzle.current.beatEvent.AddListener(BeatInitialized);
    }

    private void BeatInitialized(int beat)
    {
        if (!_beatInitialized)
        {
            _beatInitialized = true;
            _timer = 0;
        }
    }

    private void Update()
    {
        if (_beatInitialized)
        {
            // At 220 bpm, beatLength * 2 is about 0.545 s, so starting from 0 the timer reaches 1
            // after roughly 0.545 s.
            _timer += Time.deltaTime / (DecibelPuzzle.current.beatLength * 2);

            if (_timer > 1)
            {
                int colorIndex = Random.Range(0, _colors.Count);

                int i = 0;
                // The retry cap ends the loop when the list holds a single colour and a different
                // index can never come up.
                while (colorIndex == _previousColor && i < 50)
                {
                    i++;
                    colorIndex = Random.Range(0, _colors.Count);
                }
                _light.color = _colors[colorIndex];
                _previousColor = colorIndex;
                _timer -= DecibelPuzzle.current.beatLength * 2;

                _light.transform.rotation = Quaternion.Euler(60, 0, 0);
                _light.transform.Rotate(0, Random.Range(0, 360), 0);
            }
        }

        // light intensity
        _light.intensity = Mathf.Lerp(0, _maxIntensity, _pulseCurve.Evaluate(_timer));
    }
}
