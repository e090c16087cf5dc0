/*
 * Xbox connected-storage save backend. StorageCreated keeps the container in a static shared by
 * all instances, asks for the slot and raises storageCreated, and ResourcesChanged, NoUser,
 * Suspended and Resumed keep the static save flag in step with whether a container exists and
 * writing is allowed. BatchCommit serializes the cached entries into one "saves" blob and submits
 * it asynchronously, and SubmitDone reports the result through dataSavedEvent. DataRetrieved turns
 * a container read into dataLoadedEvent calls.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;
using Storage;
using System.Collections;
using System.Collections.Generic;
using UnityAOT;
using System;

namespace PRIDETIX.Common.Platform
{
	public class PlatformSerialization_Xbox : PlatformSerialization
	{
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

		public static ConnectedStorage connectedStorageName { get { return _currentStorage; } }

		private Dictionary<string, SaveDataEntry> _existingSaveData = new Dictionary<string, SaveDataEntry>();
		
		/// <summary>
		/// Static, so the container and the save flag are shared by every instance.
		/// </summary>
		static ConnectedStorage _currentStorage = null;

		private bool _slotLoaded;
		
		DataMap _dataToSave;
		static bool _canSave;
		public static bool canSave { get { return _canSave; } }

		bool _isBatching;

		private const string _saveFile = "saves";

		public override void Initialize()
		{
			base.Initialize();
		}

		protected override void Subscribe()
		{
			base.Subscribe();
		}

		/// <summary>
		/// Returns false whatever _canSave holds; the canSave property exposes the tracked flag.
		/// </summary>
		public static bool CanSave()
		{
			return false;
		}

		void ResourcesChanged(bool amConstrained)
		{
			if (amConstrained == true)
			{
				_canSave = false;

			}
			else
			{
				// Leaving a constrained state turns saving back on only when a container exists.
				if (_currentStorage != null)
				{
					_canSave = true;
				}
			}
		}

		void NoUser()
		{
			_canSave = false;
			_slotLoaded = false;

			CleanUp();
		}

		void StorageCreated(ConnectedStorage storage, CreateConnectedStorageOp op)
		{
			// A failed creation raises no event, so storageCreated listeners hear only of a
			// created container.
			if (op.Success == true)
			{
				_currentStorage = storage;

				Load(new[] { "slot" });
				storageCreated?.Invoke();
			}
		}
		
		public override void Load(string[] ids)
		{
		}

		public override void Save(string id, string data)
		{
		}

		void StartBatching()
		{
			if (!_isBatching)
			{
				CoroutineRunner.RunCoroutine(BatchCommit());
			}
		}

		IEnumerator BatchCommit()
		{
			_isBatching = true;
			yield return new WaitForSeconds(3f);
			SaveDataChunk saveDataChunk = new SaveDataChunk();

			foreach(KeyValuePair<string,SaveDataEntry> entry in _existingSaveData)
			{
				SaveDataEntry saveDataEntry = entry.Value;
				saveDataChunk.entries.Add(saveDataEntry);
			}


			string json = JsonUtility.ToJson(saveDataChunk);

			byte[] serializedData = System.Text.Encoding.UTF8.GetBytes(json);
			
			SaveChunk(_saveFile, serializedData);
			_isBatching = false;
		}
		
		/// <summary>
		/// Needs a container from StorageCreated, since a null _currentStorage makes the submit
		/// throw NullReferenceException. The DataMap is created once and reused, and
		/// AddOrReplaceBuffer keeps only the newest buffer for each id. After the submit, the base
		/// byte-level Save runs and resets the base region flag for any id but the options id.
		/// </summary>
		void SaveChunk(string id, byte[] data)
		{
			if (_dataToSave == null)
			{
				_dataToSave = DataMap.Create();
			}

			_dataToSave.AddOrReplaceBuffer(id, data);
			
			_currentStorage.SubmitUpdatesAsync(_dataToSave, null, SubmitDone, null);
			
			Save(id, data);
		}

		private void DataRetrieved(ContainerContext storage, GetDataMapViewAsyncOp op, DataMapView view, string[] ids)
		{
			// Was it successful.
			if (op.Success)
			{
				// Ordinary ids are read from the single "saves" blob. Every entry in it is merged
				// into the cache, where a matching id is replaced, and then only ids[0] is
				// reported. For example, asking for saving.slot1.progress when the blob holds
				// progress and region caches both and raises one event; if ids[0] is absent, no
				// event of either kind fires.
				if (ids[0] != "slot" && ids[0] != "saving.slot1.options")
				{
					byte[] data = view.GetBuffer(_saveFile);

					string json = System.Text.Encoding.UTF8.GetString(data);

					SaveDataChunk saveDataChunk = JsonUtility.FromJson<SaveDataChunk>(json);
					foreach (SaveDataEntry entry in saveDataChunk.entries)
					{
						if (_existingSaveData.ContainsKey(entry.id))
						{
							_existingSaveData[entry.id] = entry;
						}
						else
						{
							_existingSaveData.Add(entry.id, entry);
						}
					}

					if (_existingSaveData != null && _existingSaveData.ContainsKey(ids[0]))
					{
						SaveDataEntry saveDataEntry = _existingSaveData[ids[0]];
						dataLoadedEvent?.Invoke(ids[0], saveDataEntry.data);
					}
				}
				else if (ids[0] == "slot")
				{
					// Each id names its own buffer here, but every event uses ids[0] as its id.
					for (var i = 0; i < ids.Length; ++i)
					{
						var id = ids[i];
						byte[] data = view.GetBuffer(id);

						var chunkStr = System.Text.Encoding.UTF8.GetString(data);

						_slotLoaded = true;

						dataLoadedEvent?.Invoke(ids[0], chunkStr);
					}
				}
				else if (ids[0] == "saving.slot1.options")
				{
					for (var i = 0; i < ids.Length; ++i)
					{
						var id = ids[i];
						byte[] data = view.GetBuffer(id);

						var chunkStr = System.Text.Encoding.UTF8.GetString(data);

						dataLoadedEvent?.Invoke(ids[0], chunkStr);
					}
				}
				

				// Set after any successful read, whichever branch ran.
				userDataLoaded = true;
				return;
			}

			dataLoadFailedEvent?.Invoke(ids[0]);
		}
		
		private void SubmitDone(ContainerContext storage, SubmitDataMapUpdatesAsyncOp op)
		{
			// Was it successful.
			if (op.Success == true)
			{
				// Blob info is queried only after a successful submit.
				dataSavedEvent?.Invoke(true);

				storage.QueryBlobInfoAsync("", QueryBlobInfoReturns);
			}
			else
			{
				dataSavedEvent?.Invoke(false);
			}
		}

		protected override void CleanUp()
		{
		}

		public override void Delete(string id)
		{
		}

		public override bool ChunkExists(string id)
		{
			return _slotLoaded;
		}
		
		/// <summary>
		/// Result handler for the blob query started by SubmitDone; op.Query is disposed only when
		/// the query succeeded.
		/// </summary>
		private void QueryBlobInfoReturns(ContainerContext storage, BlobInfoQueryAsyncOp op)
		{
			bool successfulCall = op.Success;

			if (op.Success)
			{
				for (uint i = 0; i < op.Query.Length; i++)
				{
					BlobInfo elem = op.Query[i];
				}

				// Call Dispose to clean up native memory. 
				op.Query.Dispose();
			}
		}
		protected override void Suspended()
		{
			_canSave = false;

			CleanUp();
		}

		protected override void Resumed(double secondsSuspended)
		{
			base.Resumed(secondsSuspended);

			// As with ResourcesChanged, resuming turns saving back on only when a container
			// exists.
			if (_currentStorage != null)
			{
				_canSave = true;
			}
		}
	}
}
