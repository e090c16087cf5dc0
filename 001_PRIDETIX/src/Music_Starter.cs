/*
 * Starts the global music routine on Start; extra starters do no harm because Music ignores repeat
 * calls.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class Music_Starter : MonoBehaviour
{
    private void Start()
    {
        Music.BeginGameMusic();
    }
}
