/*
 * Marks a camera pose and field of view for a conversation shot. In the editor, with preview on,
 * it keeps a child camera at the shot's pose and field of view. That child is removed when preview
 * is turned off and when play mode starts.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

[ExecuteInEditMode]
public class ConversationCameraShot : MonoBehaviour
{
    [SerializeField]
    private float _fov = 60f;

    public float fov { get { return _fov; } }

    [SerializeField]
    private bool _preview;

    void Start()
    {
        // Treats the first child as the preview camera and removes it at runtime, whatever object
        // it is.
        if (Application.isPlaying)
        {
            if (transform.childCount > 0)
            {
                Destroy(transform.GetChild(0).gameObject);
            }
        }
    }

    void Update()
    {
        if (!Application.isPlaying)
        {
            if (_preview)
            {
                if (transform.childCount == 0)
                {
                    GameObject gameObject = new GameObject("Preview Cam");
                    gameObject.AddComponent<Camera>();
                    gameObject.transform.parent = transform;
                }
                // Whatever child comes first is reset to the shot's pose, so the shot is expected
                // to have no other children.
                GameObject previewCameraObject = transform.GetChild(0).gameObject;
                previewCameraObject.transform.parent = transform;
                previewCameraObject.transform.localPosition = Vector3.zero;
                previewCameraObject.transform.localRotation = Quaternion.identity;
                previewCameraObject.GetComponent<Camera>().fieldOfView = _fov;
                // Depth 100 draws this camera after lower-depth cameras, so the preview shows on
                // top.
                previewCameraObject.GetComponent<Camera>().depth = 100f;
            }
            else
            {
                if (transform.childCount > 0)
                {
                    // DestroyImmediate is used because deferred Destroy is not available outside
                    // play mode.
                    DestroyImmediate(transform.GetChild(0).gameObject);
                }
            }
        }
    }
}
