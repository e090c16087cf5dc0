/*
 * On Start, builds a 20 by 100 grid of _gridObject copies at integer x and z. Each copy's color is
 * sampled from _gradient at the average of two mapped terms: one from the column's distance to
 * column xSize/2, which is 10, and one from the row z. Reading renderer.material gives each copy
 * its own material instance.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class DeleteMe_GrappleTesting : MonoBehaviour
{
    [SerializeField] private GameObject _gridObject;
    [SerializeField] private Gradient _gradient;

    private void Start() {
        int xSize = 20;
        int zSize = 100;
        for (int x = 0; x < xSize; ++x) {
            for (int z = 0; z < zSize; ++z) {

                float oe = 0;

                oe += ExtraMath.Map(Mathf.Abs(x - xSize/2), 0, xSize/2, 1, 0);

                oe += ExtraMath.Map(z, 0, 100 , 1, 0);

                oe = oe * 0.5f;

                GameObject obj = Instantiate(_gridObject, new Vector3(x, 0, z), Quaternion.identity);
                MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
                meshRenderer.material.color = _gradient.Evaluate(oe);

            }
        }
    }
}
