/*
 * Relays Unity's camera render callbacks (before render, after render, and after the scene is
 * drawn) as events that code not attached to the camera can subscribe to.
 */
using UnityEngine;

using PRIDETIX.Common.Utility;

public class CameraRenderEvents : MonoBehaviour
{
    public SecureEvent preRenderEvent { get; private set; } = new SecureEvent();
    public SecureEvent postRenderEvent { get; private set; } = new SecureEvent();
    public SecureEvent renderObjectEvent { get; private set; } = new SecureEvent();

    private void OnPreRender()
    {
        preRenderEvent.Invoke();
    }

    private void OnPostRender()
    {
        postRenderEvent.Invoke();
    }

    private void OnRenderObject()
    {
        renderObjectEvent.Invoke();
    }
}
