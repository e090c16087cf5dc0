/*
 * Base save-data feature in which subclasses store chunks keyed by string ids and callers learn
 * results through events, not return values. Saving a JSON string encodes it as UTF-8 and passes
 * the bytes to the byte-level Save, and any saved notification sets hasSaved. The base Load reads
 * only the region chunk from PlayerPrefs, once per run of loads between non-options saves.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

namespace PRIDETIX.Common.Platform
{
    public abstract class PlatformSerialization : PlatformFeature
    {
        /// <summary>
        /// 1048576 bytes is 1024 × 1024.
        /// </summary>
        protected const int _kBufferSize = 1048576;

        public bool isLoadingData = false;

        public SecureEvent storageCreated { get; private set; } = new SecureEvent();
        public SecureEvent slotLoadedEvent { get; private set; } = new SecureEvent();
        public SecureEvent<int, int> userSignedInEvent { get; private set; } = new SecureEvent<int, int>();
        public SecureEvent<string, string> dataLoadedEvent { get; private set; } = new SecureEvent<string, string>();
        public SecureEvent<string> dataLoadFailedEvent { get; private set; } = new SecureEvent<string>();
        public SecureEvent<bool> dataSavedEvent { get; private set; } = new SecureEvent<bool>();

        [System.NonSerialized]
        protected string _containerName = "SaveContainer";

        public bool userDataLoaded;

        private bool _loadedRegion = false;

        protected override void Initialized()
        {
            Debug.LogError($"SAVING.UNITY \t {this} Intialized");
            // Any dataSavedEvent sets hasSaved to true, including one that reports false.
            dataSavedEvent.AddListener(delegate (bool d) { hasSaved = true; });
        }

        protected virtual void UserSignedIn(int result, int userId)
        {
            userSignedInEvent?.Invoke(result, userId);
        }

        protected virtual void Save(string id, byte[] data)
        {
			// Saving anything but the options chunk makes the next Load read the region chunk
			// again.
			if (id != "saving.slot1.options")
				_loadedRegion = false;
        }

        public bool hasSaved = false;
        public virtual void Save(string id, string json)
        {
            hasSaved = false;

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);


            Save(id, bytes);
        }

        protected virtual void Suspended()
        {
        }

        protected virtual void Resumed(double secondsSuspended)
        {
        }

        public virtual void Load(string[] ids)
        {
			var id = ids[0];
			// A null or empty ids array throws here. Load(["saving.slot1.progress"]) reads the
			// region chunk once, and later loads skip it until a non-options Save; ids[0] itself
			// is not loaded by this method.
			if (!_loadedRegion && id != "saving.slot1.options")
			{
				LoadChunk("saving.slot1.region");
				_loadedRegion = true;
			}
        }

        private void LoadChunk(string id)
        {
            string chunk = PlayerPrefs.GetString(id);

            dataLoadedEvent?.Invoke(id, chunk);
        }

        protected abstract void CleanUp();
        public abstract void Delete(string id);
        public abstract bool ChunkExists(string id);
    }
}
