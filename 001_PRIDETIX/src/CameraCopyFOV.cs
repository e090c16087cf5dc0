/*
 * Each frame copies _parentCamera's field of view onto _myCamera.
 */
using UnityEngine;

public class CameraCopyFOV : MonoBehaviour
{
    [SerializeField] private Camera _parentCamera;
    [SerializeField] private Camera _myCamera;
    private void Update()
    {
        _myCamera.fieldOfView = _parentCamera.fieldOfView;
    }
}
