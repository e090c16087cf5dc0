/*
 * Persists whether a whitebox object is active through a save chunk named "whitebox". Any received
 * event activates the object, saving records its activeSelf, and loading restores it.
 */
using UnityEngine;

public class EventReceiver_EnableWhitebox : GameEventReceiver
{
    [SerializeField] private GameObject _whiteboxObject;
    
    private SaveChunk _saveChunk;

    protected override void Awake()
    {
        base.Awake();
        
        _saveChunk = new SaveChunk("whitebox");
        _saveChunk.chunkSaveEvent.AddListener(ChunkSaved);
        _saveChunk.chunkLoadEvent.AddListener(ChunkLoaded);
        
        // Listeners are attached before the chunk is registered, and OnDestroy disposes the chunk
        // when this component goes away.
        Saving.AddSaveChunk(_saveChunk);
    }

    private void OnDestroy()
    {
        _saveChunk.Dispose();
    }

    protected override void ReceiveEvent(PRIDETIX.Common.GameEvents.GameEventInfo info)
    {
        base.ReceiveEvent(info);
        
        _whiteboxObject.SetActive(true);
    }

    void ChunkSaved()
    {
        _saveChunk.savableValues.SetBool("whiteboxEnabled", _whiteboxObject.activeSelf);
    }

    void ChunkLoaded()
    {
        _whiteboxObject.SetActive(_saveChunk.savableValues.GetBool("whiteboxEnabled"));
    }
}
