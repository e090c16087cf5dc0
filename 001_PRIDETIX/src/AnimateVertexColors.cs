/*
 * Fades a mesh through a gradient over _animationLength seconds, giving every vertex the same
 * color each frame. BeginAnimation runs from Start when _animateOnStart is set, or can be called
 * from outside. It fills a color list sized to the vertex count, and Update then advances a 0 to 1
 * timer and writes the gradient color into that list and onto the mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimateVertexColors : MonoBehaviour
{
    [SerializeField]
    private bool _animateOnStart;
    [SerializeField]
    private float _animationLength = 1f;

    [SerializeField]
    private Gradient _gradient;

    [SerializeField]
    private MeshFilter _mesh;

    private bool _animating;

    private float _timer;

    private List<Color> _vertexColors;

    void Start()
    {
        if (_animateOnStart)
        {
            BeginAnimation();
        }
    }

    public void BeginAnimation()
    {
        _animating = true;

        _vertexColors = new List<Color>();

        var newColor = _gradient.Evaluate(_timer);

        for (int i = 0; i < _mesh.mesh.vertices.Length; i++)
        {
            _vertexColors.Add(newColor);
        }
    }

    private void Update()
    {
        if (_animating)
        {
            if (_timer <= 1f)
            {
                // Moving toward 1.1 lets the timer pass 1, so the check above stops further
                // updates. With a length of 2 seconds, each second adds 0.5.
                _timer = Mathf.MoveTowards(_timer, 1.1f, Time.deltaTime / _animationLength);

                if (_vertexColors != null)
                {
                    var newColor = _gradient.Evaluate(_timer);

                    for (int i = 0; i < _mesh.mesh.vertices.Length; i++)
                    {
                        _vertexColors[i] = newColor;
                    }

                    _mesh.mesh.SetColors(_vertexColors);
                }
            }
        }
    }
}
