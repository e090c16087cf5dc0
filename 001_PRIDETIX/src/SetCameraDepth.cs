/*
 * Each frame while _activate is set, pushes the chosen depth texture mode onto the camera whenever
 * it differs.
 */
using UnityEngine;

public class SetCameraDepth : MonoBehaviour
{
	[SerializeField] private Camera _camera = null;
	[SerializeField] private DepthTextureMode _depthTextureMode = DepthTextureMode.None;
	[SerializeField] private bool _activate = false;

    private void Update()
    {
		if(_activate && _camera.depthTextureMode != _depthTextureMode)
        {
			_camera.depthTextureMode = _depthTextureMode;
        }
    }
}
