/*
 * Owns the options save chunk and rebroadcasts its save and load events as static events carrying
 * its values. Initialize runs automatically once the first scene has loaded. It creates the chunk
 * and wires the relays. It raises optionsNotLoadedEvent only when a data load failure names this
 * chunk's id. Finally it loads once, registers the chunk with Saving and reloads whenever the
 * active slot loads.
 */
using UnityEngine;
using UnityEngine.Events;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.Platform;

public class GameOptions
{
    public static SecureEvent<SaveChunk.SavableValues> optionsSavedEvent { get; private set; } = new SecureEvent<SaveChunk.SavableValues>();
    public static SecureEvent<SaveChunk.SavableValues> optionsLoadedEvent { get; private set; } = new SecureEvent<SaveChunk.SavableValues>();
    public static SecureEvent optionsNotLoadedEvent { get; private set; } = new SecureEvent();
    public static SaveChunk saveChunk { get; private set; }

    private static string _fileID = "saving.slot1.options";

    [RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType.AfterSceneLoad)]
    private static void Initialize()
    {
        saveChunk = new SaveChunk(_fileID);

        saveChunk.chunkSaveEvent.AddListener
        (
            delegate
            {
                optionsSavedEvent.Invoke(saveChunk.savableValues);
            }
        );

        saveChunk.chunkLoadEvent.AddListener
        (
            delegate
            {
                optionsLoadedEvent.Invoke(saveChunk.savableValues);
            }
        );

        Platform.serialization.dataLoadFailedEvent.AddListener
        (
            delegate(string id)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    if (id == _fileID)
                    {
                        optionsNotLoadedEvent?.Invoke();
                    }
                }
            }
        );

        Load();

        Saving.AddSaveChunk(saveChunk);
        Saving.activeSlotLoadedEvent.AddListener(Load);
    }

    public static void Load()
    {
        Saving.LoadChunk(saveChunk);
    }

    /// <summary>
    /// A chunk with no values gets an empty set first, so Saving.SaveChunk never receives null
    /// values.
    /// </summary>
    public static void Save()
    {
        if (saveChunk.savableValues == null)
        {
            saveChunk.savableValues = new SaveChunk.SavableValues();
        }

        Saving.SaveChunk(saveChunk);
    }
}
