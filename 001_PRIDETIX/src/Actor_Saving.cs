/*
 * Saves and restores the lead player's state through a SaveChunk: the last safe position, which
 * aliens are unlocked, the current alien and four favorite aliens. Only the lead player's init
 * creates the chunk, attaches the save and load handlers and registers the chunk with Saving. Each
 * frame runs the autosave countdown and refreshes the cached safe position. ChunkSaved writes the
 * cached values into the chunk. ChunkLoaded teleports the actor, reapplies alien state and then
 * sets the static hasLoadedSaveData flag.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Platform;
using PRIDETIX.Common.Utility;
using PRIDETIX.OpenWorld.RegionLoading;

public class Actor_Saving : ActorBehaviour
{
	[SerializeField]
	private string _fileID;

	public SaveChunk saveChunk { get; private set; } = null;

	private Actor_Transformation _transformation = null;
	private Actor_Player _player = null;
	private Actor_Teleport _teleporter = null;
	private Actor_Movement _movement = null;
	private Actor_Conversation _conversation = null;
	private Actor_SafeGroundDetection _safeGroundDetection = null;

	/// <summary>
	/// Seconds until the next autosave attempt; CheckAutoSave counts it down and resets it to 45 or
	/// 60.
	/// </summary>
	private float _timeUntilAutoSave = 0f;
	/// <summary>
	/// Seconds the player has continuously been free of aggro and missions in the Overworld, capped
	/// at 10; the safe position only refreshes once this reaches 1.
	/// </summary>
	private float _timeSinceSafe = 0f;
	/// <summary>
	/// Position written to the save; it holds the game start position until safe ground is first
	/// cached.
	/// </summary>
	private Vector3 _lastSafePosition = new Vector3();
	
	/// <summary>
	/// Static, so every instance and any other code share one flag.
	/// </summary>
	public static bool hasLoadedSaveData;


	/// <summary>
	/// ChunkSaved and ChunkLoaded use _transformation without a null check, so a lead player needs
	/// an Actor_Transformation; the other references may be missing.
	/// </summary>
	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);

		_transformation = GetBehaviour<Actor_Transformation>();
		_player = GetBehaviour<Actor_Player>();
		_teleporter = GetBehaviour<Actor_Teleport>();
		_movement = GetBehaviour<Actor_Movement>();
		_conversation = GetBehaviour<Actor_Conversation>();
		_safeGroundDetection = GetBehaviour<Actor_SafeGroundDetection>();
	}



	public override void InitializeBehaviour(Actor newActor)
	{
		// Static flag reset on the lead player's init so other code can wait for the load below to finish.
		if (_player != null && _player.isLeadPlayer)
		{
			hasLoadedSaveData = false;
		}

		base.InitializeBehaviour(newActor);

		// The first autosave attempt comes 45 seconds after init.
		_timeUntilAutoSave = 45f;
		
		_lastSafePosition = ScriptableObjectSingleton<GlobalReferences>.instance.gameStartPosition.position;

		// Only the lead player owns a chunk; on other actors saveChunk stays null and the save and
		// load handlers are never attached.
		if (_player != null && _player.isLeadPlayer)
		{
			saveChunk = new SaveChunk(_fileID);
			saveChunk.chunkSaveEvent.AddListener(ChunkSaved);
			saveChunk.chunkLoadEvent.AddListener(ChunkLoaded);
			Quitting.quitToMenuEvent.AddListener(QuitRecieved);
			// The handlers are attached before the chunk is handed to Saving, so they are already
			// in place for any save or load Saving runs on it.
			Saving.AddSaveChunk(saveChunk);
			Missions.missionStartEvent.AddListener(StartMissionReceived);
		}
	}

	private void QuitRecieved()
	{
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		CheckAutoSave();
		UpdateSafePositionCache();
	}

	private void OnDestroy()
	{
		if (saveChunk != null)
		{
			saveChunk.Dispose();
		}
	}

	/// <summary>
	/// Example: at 60 frames per second, about 60 quiet Overworld frames bring _timeSinceSafe to 1,
	/// after which each frame on safe ground caches the position; aggro, a mission or another
	/// region drops it back to 0.
	/// </summary>
	private void UpdateSafePositionCache()
	{
		if (_player != null)
		{
			if (!_player.HasAggro() && !Missions.InMission() && RegionLoading.currentRegionScene == "Overworld")
			{
				_timeSinceSafe = Mathf.MoveTowards(_timeSinceSafe, 10f, Time.deltaTime);
			}
			else
			{
				_timeSinceSafe = 0f;
			}
		}

		// Without a safe ground detector the position is never refreshed and the start position is
		// saved.
		if (_safeGroundDetection != null && _safeGroundDetection.onSafeGround && _timeSinceSafe >= 1f)
		{
			_lastSafePosition = actor.transform.position;
		}
	}

	private void ChunkSaved()
	{
		if (saveChunk != null)
		{
			// The active slot ID is also stored under "slot" through the platform serializer on
			// every chunk save.
			Platform.serialization.Save("slot", Saving.activeSlot.fullSlotID);
			saveChunk.savableValues.SetFloatArray("Position", new SaveChunk.FloatArray(_lastSafePosition.ToFloatArray()));

			// One bool per entry of _transformation.aliens, in list order; ChunkLoaded reads them
			// back by the same index, so reordering that list shifts which aliens the saved flags
			// apply to.
			List<bool> aliensUnlocked = new List<bool>();
			foreach (AlienData alienData in _transformation.aliens)
			{
				aliensUnlocked.Add(Actor_Transformation.aliensUnlocked[alienData]);
			}

			saveChunk.savableValues.SetBoolArray("AliensUnlocked", new SaveChunk.BoolArray(aliensUnlocked.ToArray()));
			// IndexOf gives -1 if the current alien's data is not in the list.
			saveChunk.savableValues.SetInt("CurrentAlien", _transformation.aliens.IndexOf(_transformation.currentTransformation.alienData));

			// An empty favorite slot stores a null name through the ?. operator; on load that name
			// goes to GetAlienDataByName.
			saveChunk.savableValues.SetString("LeftFavorite", _transformation.leftFavorite?.alienName);
			saveChunk.savableValues.SetString("RightFavorite", _transformation.rightFavorite?.alienName);
			saveChunk.savableValues.SetString("UpFavorite", _transformation.upFavorite?.alienName);
			saveChunk.savableValues.SetString("DownFavorite", _transformation.downFavorite?.alienName);
		}
	}

	/// <summary>
	/// Writes a given unlock array and the current alien index without touching position or
	/// favorites.
	/// </summary>
	private void SaveAliens(bool[] aliensUnlocked)
	{
		if (saveChunk != null)
		{
			saveChunk.savableValues.SetBoolArray("AliensUnlocked", new SaveChunk.BoolArray(aliensUnlocked));
			saveChunk.savableValues.SetInt("CurrentAlien", _transformation.aliens.IndexOf(_transformation.currentTransformation.alienData));
		}
	}

	private void ChunkLoaded()
	{
		// Reads the stored name for one direction and assigns the alien looked up by that name.
		void LoadFavoriteAlien(string favoritePosition, Actor_Transformation.FavoriteDirection direction)
		{
			string favorite = saveChunk.savableValues.GetString(favoritePosition);
			_transformation.AssignFavorite(_transformation.GetAlienDataByName(favorite), direction);
		}

		if (saveChunk != null)
		{
			// Position needs to be updated before other events on the frame. i.e. it needs to be put on top of the load list, or other events can't run after it.
			_teleporter?.Teleport(saveChunk.savableValues.GetFloatArray("Position").values.ToVector3(), 90f, true, false);

			// The loop below indexes this array by the alien list, so the saved array must have at
			// least as many entries as there are aliens.
			bool[] aliensUnlocked = saveChunk.savableValues.GetBoolArray("AliensUnlocked").values;

			// Every alien is explicitly locked or unlocked, so aliens unlocked earlier in the
			// session don't survive a load of a save where they were locked.
			for (int i = 0; i < _transformation.aliens.Count; i++)
			{
				if (aliensUnlocked[i])
				{
					_transformation.UnlockAlien(_transformation.aliens[i]);
				}
				else
				{
					_transformation.LockAlien(_transformation.aliens[i]);
				}
			}

			_transformation.EnableAllAliens();


			// The stored CurrentAlien index selects the prefab to transform into.
			GameObject alien = _transformation.aliens[saveChunk.savableValues.GetInt("CurrentAlien")].transformationPrefab;
			_transformation.TransformActor(alien, false);

			LoadFavoriteAlien("LeftFavorite", Actor_Transformation.FavoriteDirection.Left);
			LoadFavoriteAlien("RightFavorite", Actor_Transformation.FavoriteDirection.Right);
			LoadFavoriteAlien("UpFavorite", Actor_Transformation.FavoriteDirection.Up);
			LoadFavoriteAlien("DownFavorite", Actor_Transformation.FavoriteDirection.Down);
		}

		// Set even when there is no chunk, so code waiting on the flag is released either way.
		hasLoadedSaveData = true;
	}

	/// <summary>
	/// Autosave is blocked while airborne, while conversing, or on a non-lead player; a missing
	/// behaviour never blocks.
	/// </summary>
	private bool CanAutoSave()
	{
		if (_movement != null && !_movement.IsGrounded())
		{
			return false;
		}

		if (_conversation != null && _conversation.conversing)
		{
			return false;
		}

		if (_player != null && !_player.isLeadPlayer)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Once the timer is below zero it stays there until CanAutoSave passes, so a blocked save is
	/// retried every frame. Outside a mission the chunk is saved and the next attempt comes in 60
	/// seconds; inside one only coins are saved and the attempt repeats in 45 seconds.
	/// </summary>
	private void CheckAutoSave()
	{
		if (_timeUntilAutoSave < 0f)
		{
			if(CanAutoSave())
			{
				if (!Missions.InMission())
				{
					_timeUntilAutoSave = 60f;
					Saving.SaveChunk(saveChunk);
				}
				else
				{
					_timeUntilAutoSave = 45f;
				}

				Coins.SaveCoins();
			}
		}
		else
		{
			_timeUntilAutoSave -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Starting any non-passive mission forces a chunk save and pushes the next autosave 60 seconds
	/// out.
	/// </summary>
	private void StartMissionReceived(MissionData missionData)
	{
		if (missionData.missionType != MissionData.MissionType.Passive)
		{
			_timeUntilAutoSave = 60f;
			Saving.SaveChunk(saveChunk);
		}
	}
}
