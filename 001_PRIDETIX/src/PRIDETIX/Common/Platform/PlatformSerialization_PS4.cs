/*
 * PlayerPrefs-backed save storage for PlayStation. Load always raises dataLoadedEvent for the
 * requested id, with the PlayerPrefs default value when the key is missing and never
 * dataLoadFailedEvent, and it loads the region chunk once. The byte-level Save has an empty body,
 * so a Save call writes nothing and leaves _loadedRegion as it is.
 */
using System.Collections;
using PRIDETIX.Common.Utility;
using UnityEngine;

namespace PRIDETIX.Common.Platform
{
    public class PlatformSerialization_PS4 : PlatformSerialization
    {
		private bool _loadedRegion = false;
		bool _isSaving;
        
        public override void Initialize()
        {
            base.Initialize();
            _initPredicate = () => true;
        }

        protected override void Initialized()
        {
            storageCreated?.Invoke();
        }

        protected override void Subscribe()
        {
            base.Subscribe();
        }

        void StartWriteData()
        {
            // Debounce: the first call starts a PlayerPrefs.Save two seconds later, and further
            // calls during that delay are ignored while _isSaving is true.
            if (!_isSaving)
            {
                _isSaving = true;
                CoroutineRunner.RunCoroutine(WriteData());
            }
        }

        IEnumerator WriteData()
        {
            yield return new WaitForSeconds(2f);
            PlayerPrefs.Save();
            CoroutineRunner.StopCoroutine(WriteData());
            _isSaving = false;
        }

        public override void Load(string[] ids)
        {
            LoadChunk(ids[0]);

			if(!_loadedRegion && ids[0] != "saving.slot1.options")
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

		protected override void Save(string id, byte[] data)
        {
        }

        public override bool ChunkExists(string id)
        {
            return PlayerPrefs.HasKey(id);
        }

        protected override void CleanUp()
        {
        }

        public override void Delete(string id)
        {
            PlayerPrefs.DeleteKey(id);
        }
    }
}
