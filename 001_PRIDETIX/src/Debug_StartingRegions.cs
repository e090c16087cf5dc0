/*
 * On Start, switches to the scene named in the inspector through RegionLoading.ChangeToScene.
 */
using UnityEngine;
using PRIDETIX.OpenWorld.RegionLoading;

public class Debug_StartingRegions : MonoBehaviour
{
    [SerializeField] private string sceneName;

    private void Start()
    {
        RegionLoading.ChangeToScene(sceneName);
    }
}
