/*
 * Subscribes to a Smashable's state changes and, on Start, sets each listed renderer's main
 * texture to the first entry of _textures.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmashableTextureSwap : MonoBehaviour
{
    [SerializeField]
    private Smashable _smashable;

    [SerializeField]
    private List<Renderer> _renderers;

    [SerializeField]
    private Texture2D[] _textures;

    void Start()
    {
        _smashable.smashChangeStateEvent.AddListener(SmashStateReceived);

        foreach (var renderer in _renderers)
        {
            // Reading renderer.material gives each renderer its own material instance, leaving the
            // shared material asset unchanged.
            renderer.material.mainTexture = _textures[0];
        }
    }

    private void SmashStateReceived(Smashable.SmashableState smashableState)
    {
    }

}
