/*
 * Switch save storage with a batching path that gathers cached entries into one JSON blob.
 * Initialize marks the feature initialized before the base call, so storageCreated fires at once.
 * Load defers to the base class, which reads only the region chunk, ChunkExists reports true for
 * every id, and the string Save override has an empty body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

namespace PRIDETIX.Common.Platform
{
    public class PlatformSerialization_Switch : PlatformSerialization
    {
        private string _saveDataPath = "saveData:/";
        private bool _isBatching;

        private const string _mountName = "saveData";
        private const int _journalSaveDataSize = 49152;

        /// <summary>
        /// Serializable classes with public fields, because JsonUtility handles those but not
        /// dictionaries; the batch copies the dictionary into this list.
        /// </summary>
        [Serializable]
        public class SaveDataEntry
        {
            public string id;
            public string data;

            public SaveDataEntry(string id, string data)
            {
                this.id = id;
                this.data = data;
            }
        }

        [Serializable]
        public class SaveDataChunk
        {
            public List<SaveDataEntry> entries = new List<SaveDataEntry>();
        }

        /// <summary>
        /// Keyed by entry id, so the cache holds at most one entry per id.
        /// </summary>
        private Dictionary<string, SaveDataEntry> _existingSaveData = new Dictionary<string, SaveDataEntry>();
        
        public override void Initialize()
        {
            if (!_initialized)
            {
                _initialized = true;
            }

            base.Initialize();
        }

        protected override void Subscribe()
        {
            base.Subscribe();
            // CleanUp is also run when the application quits.
            Application.quitting += CleanUp;
        }

        protected override void Initialized()
        {
            storageCreated?.Invoke();
        }

        protected override void CleanUp()
        {
            
        }

        public override bool ChunkExists(string id)
        {
            return true;
        }

        public override void Load(string[] ids)
        {
            base.Load(ids);
        }

        public override void Save(string id, string data)
        {
        }

        void StartBatching()
        {
            // BatchCommit sets _isBatching itself, so calls while a batch is pending start no
            // second routine.
            if (!_isBatching)
            {
                CoroutineRunner.RunCoroutine(BatchCommit());
            }
        }
        
        IEnumerator BatchCommit()
        {
            _isBatching = true;
            // Entries that change during this three-second delay are included in the snapshot
            // taken after it.
            yield return new WaitForSeconds(3f);
            SaveDataChunk saveDataChunk = new SaveDataChunk();

            foreach (KeyValuePair<string, SaveDataEntry> entry in _existingSaveData)
            {
                SaveDataEntry saveDataEntry = entry.Value;
                saveDataChunk.entries.Add(saveDataEntry);
            }

            string json = JsonUtility.ToJson(saveDataChunk);
            byte[] serializedData = System.Text.Encoding.UTF8.GetBytes(json);

            // The path is the mount path plus "1", giving "saveData:/1".
            SaveChunk($"{_saveDataPath}1", serializedData);
            _isBatching = false;
        }

        void SaveChunk(string filePath, byte[] data)
        {
        }

        public override void Delete(string id)
        {
        }
    }
}
