/*
 * Keeps a saved record of which doors have been seen and which completed, plus completion counters
 * for the forest, mountain and city zones. Initialize runs before the splash screen. It registers
 * a save chunk whose load and save events copy the two lists and three counters in and out of the
 * chunk's savable values. It also hooks quit-to-menu so that all of this state resets to empty.
 * CompleteDoor and SeeDoor ignore an ID that is already recorded; otherwise they request a save of
 * the chunk at once. The query methods only read the in-memory state.
 */
using PRIDETIX.Common.Utility;
using System.Collections.Generic;
using UnityEngine;

public class Decibel
{
	private static SaveChunk _saveChunk = default;
	private static string _fileID = "decibel";
	/// <summary>
	/// The Contains checks in CompleteDoor and SeeDoor keep every ID in these lists unique, so a
	/// door is counted only once.
	/// </summary>
	private static List<string> _completedDoors = new List<string>();
	private static List<string> _seenDoors = new List<string>();

	public static int forestDoorsComplete { get; private set; }
	public static int mountainDoorsComplete { get; private set; }
	public static int cityDoorsComplete { get; private set; }

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
	private static void Initialize()
	{
		Quitting.quitToMenuEvent.AddListener(QuitReceived);

		_saveChunk = new(_fileID);
		_saveChunk.chunkLoadEvent.AddListener(ChunkLoaded);
		_saveChunk.chunkSaveEvent.AddListener(ChunkSaved);
		Saving.AddSaveChunk(_saveChunk);
	}

	private static void QuitReceived()
	{
		_completedDoors.Clear();
		_seenDoors.Clear();
		forestDoorsComplete = 0;
		mountainDoorsComplete = 0;
		cityDoorsComplete = 0;
	}

	private static void ChunkLoaded()
	{
		if (_saveChunk != null)
		{
			_completedDoors.Clear();
			_seenDoors.Clear();

			// The List constructor copies the loaded arrays, so later adds do not write into the
			// arrays held by the chunk.
			_completedDoors = new List<string>(_saveChunk.savableValues.GetStringArray("completedDoors").values);
			_seenDoors = new List<string>(_saveChunk.savableValues.GetStringArray("seenDoors").values);

			forestDoorsComplete = _saveChunk.savableValues.GetInt("forestDoorsComplete");
			mountainDoorsComplete = _saveChunk.savableValues.GetInt("mountainDoorsComplete");
			cityDoorsComplete = _saveChunk.savableValues.GetInt("cityDoorsComplete");
		}
	}

	private static void ChunkSaved()
	{
		if (_saveChunk != null)
		{
			_saveChunk.savableValues.SetStringArray("completedDoors", new(_completedDoors.ToArray()));
			_saveChunk.savableValues.SetStringArray("seenDoors", new(_seenDoors.ToArray()));

			_saveChunk.savableValues.SetInt("forestDoorsComplete", forestDoorsComplete);
			_saveChunk.savableValues.SetInt("mountainDoorsComplete", mountainDoorsComplete);
			_saveChunk.savableValues.SetInt("cityDoorsComplete", cityDoorsComplete);
		}
	}

	/// <summary>
	/// A zone other than the three named ones still marks the door complete but raises no counter,
	/// so DoorsCompleteInRegion keeps returning 0 for it.
	/// </summary>
	public static void CompleteDoor(string doorID, MissionData.MissionZone zone)
	{
		if (!_completedDoors.Contains(doorID))
		{
			_completedDoors.Add(doorID);
			if (zone == MissionData.MissionZone.Forest)
			{
				forestDoorsComplete += 1;
			}
			else if (zone == MissionData.MissionZone.Mountain)
			{
				mountainDoorsComplete += 1;
			}
			else if (zone == MissionData.MissionZone.City)
			{
				cityDoorsComplete += 1;
			}
			Saving.SaveChunk(_saveChunk);
		}
	}

	public static void SeeDoor(string doorID)
	{
		if (!_seenDoors.Contains(doorID))
		{
			_seenDoors.Add(doorID);
			Saving.SaveChunk(_saveChunk);
		}
	}

	public static bool IsDoorComplete(string doorID)
	{
		return _completedDoors.Contains(doorID);
	}

	public static bool IsDoorSeen(string doorID)
	{
		return _seenDoors.Contains(doorID);
	}

	public static int DoorsCompleteInRegion(MissionData.MissionZone zone)
	{
		if (zone == MissionData.MissionZone.Forest)
		{
			return forestDoorsComplete;
		}
		else if (zone == MissionData.MissionZone.Mountain)
		{
			return mountainDoorsComplete;
		}
		else if (zone == MissionData.MissionZone.City)
		{
			return cityDoorsComplete;
		}
		return 0;
	}

	/// <summary>
	/// These per-zone totals are fixed and do not depend on the lists. For example, four completed
	/// forest doors give DoorsCompleteInRegion 4 against DoorsInRegion 6.
	/// </summary>
	public static int DoorsInRegion(MissionData.MissionZone zone)
	{
		if (zone == MissionData.MissionZone.Forest)
		{
			return 6;
		}
		else if (zone == MissionData.MissionZone.Mountain)
		{
			return 5;
		}
		else if (zone == MissionData.MissionZone.City)
		{
			return 4;
		}
		return 0;
	}
}
