/*
 * Runs a particle trail along a path. Generate is run from the component's context menu. It
 * samples the path at each whole unit of length and builds a mesh of one small triangle per sample
 * in local space. That mesh becomes the particle emission shape, with an emission rate scaled to
 * the path length. At runtime the line listens for a game event and stops emitting when the event
 * names its own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using PathCreation;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.GameEvents.GameTypeEvents;

public class SniffLine : MonoBehaviour
{
    [SerializeField]
    private PathCreator _pathCreator;
    [SerializeField]
    private ParticleSystem _particleSystem;

    [SerializeField]
    private GameEventData _disableSniffLineEvent;

    [ContextMenu("Generate")]
    private void Generate()
    {
        Mesh mesh = new Mesh();

        if (_particleSystem.shape.mesh != null)
        {
            mesh = _particleSystem.shape.mesh;
        }

        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();

        int index = 0;

        // For a path 10.5 units long, samples fall at distances 0 through 10, giving 11 triangles
        // and 33 vertices.
        for (float i = 0; i < _pathCreator.path.length; i++)
        {
            Vector3 pos = _pathCreator.path.GetPointAtDistance(i);

            // Vertices are stored relative to this transform, so the shape stays aligned with the
            // path when the particle system uses it.
            pos = transform.InverseTransformPoint(pos);

            Vector3 offsetOne = pos + new Vector3(0.3f, 0, 0);
            Vector3 offsetTwo = pos + new Vector3(0, 0, 0.3f);

            vertices.Add(pos);
            triangles.Add(index);
            index++;
            vertices.Add(offsetOne);
            triangles.Add(index);
            index++;
            vertices.Add(offsetTwo);
            triangles.Add(index);
            index++;
        }

        // Clearing first drops the old triangles, which could otherwise index past a shorter new
        // vertex list.
        mesh.Clear();

        mesh.SetVertices(vertices);
        mesh.SetTriangles(triangles, 0);

        var shape = _particleSystem.shape;

        shape.mesh = mesh;

        var emission = _particleSystem.emission;
        // A 30-unit path gives about 20 particles per second.
        emission.rateOverTime = _pathCreator.path.length * 0.666f;
    }

    private void Start()
    {
        _disableSniffLineEvent.AddListener(DisableSniffLineReceived);
    }

    private void DisableSniffLineReceived(GameEventInfo gameEventInfo)
    {
        GameObject targetObj = (GameObject)gameEventInfo.GetObject("SniffLine");

        // Only the line named in the event reacts; other lines listening to the same event ignore
        // it.
        if (targetObj == gameObject)
        {
            var main = _particleSystem.main;
            main.startLifetimeMultiplier = 0.5f;

            _particleSystem.Stop();
        }
    }
}
