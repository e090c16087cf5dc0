/*
 * PlayerPrefs-backed save storage in which each id is a key holding a JSON string. Load raises
 * dataLoadedEvent for an existing key, plus the region chunk once, or dataLoadFailedEvent for a
 * missing key, and Save writes and flushes the key.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

namespace PRIDETIX.Common.Platform
{
    public class PlatformSerialization_PC : PlatformSerialization
    {
		private bool _loadedRegion = false;
		[SerializeField]
        private string _savedJson;

        [SerializeField]
        private string _loadedJson;

        public override void Initialize()
        {
            base.Initialize();
            // The wait routine calls _initPredicate through the field, so it picks up this
            // always-true value on its next check.
            _initPredicate = () => true;
        }

        protected override void Initialized()
        {
            storageCreated?.Invoke();
        }

        public override void Load(string[] ids)
        {
            if (ChunkExists(ids[0]))
            {
                string id = ids[0];

                string json = PlayerPrefs.GetString(id);

                _loadedJson = json;

                dataLoadedEvent?.Invoke(id, json);

				// The region chunk is loaded only after a successful primary load.
				if (!_loadedRegion && id != "saving.slot1.options")
				{
					LoadChunk("saving.slot1.region");
					_loadedRegion = true;
				}
			}
			else
            {
                dataLoadFailedEvent?.Invoke(ids[0]);
            }
		}
		private void LoadChunk(string id)
		{
			string chunk = PlayerPrefs.GetString(id);

			dataLoadedEvent?.Invoke(id, chunk);
		}

		protected override void Save(string id, byte[] data)
        {
            // Turns the UTF-8 bytes made by Save(string, string) back into the JSON string.
            string json = System.Text.Encoding.UTF8.GetString(data);

            PlayerPrefs.SetString(id, json);

            _savedJson = json;
            // PlayerPrefs.Save writes to disk now rather than at application exit.
            PlayerPrefs.Save();

			if (id != "saving.slot1.options")
				_loadedRegion = false;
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
