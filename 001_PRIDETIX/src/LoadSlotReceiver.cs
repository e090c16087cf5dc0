using System.Collections;
using UnityEngine;

/// <summary>
/// Sits in the game scene and acts on the main menu's choice: Continue loads the active slot once
/// the scene's save chunk owners have registered; New Game deletes the old slot instead.
/// </summary>
public class LoadSlotReceiver : MonoBehaviour
{
    /// <summary>
    /// The chunk whose presence means there is a game to continue.
    /// </summary>
    public static string chunkName { get { return Saving.activeSlot.GetChunkKey("region"); } }

    public static bool useSlot;
    public static bool loadFromSlot;

    private IEnumerator Start()
    {
        // One frame, so every actor has initialized and registered its chunk.
        yield return null;

        if (useSlot && loadFromSlot)
        {
            loadFromSlot = false;
            Saving.LoadActiveSlot();
        }
        else if (!useSlot)
        {
            Saving.DeleteActiveSlot();
            useSlot = true;
        }
    }
}
