/*
 * Runs a single-player color-mixing minigame. Held buckets collect colors from mix events. A pour
 * turns the bucket's sorted color indices into a mixture string. When the flammable object burns,
 * each new mixture spawns an item, and the third distinct mixture starts the win dialogue instead.
 * Start suspends multiplayer, sets a custom value and the static active flag, and subscribes the
 * handlers; OnDestroy undoes these. Update drives the interactables each frame, and
 * _spawnItemsRoutine also acts as a busy marker that blocks cooking while a coroutine runs.
 */
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhibiansMonsterMash : MonoBehaviour {

	#region Variables

	/// <summary>
	/// Static so other code can check whether the minigame is running; Start sets it true and
	/// OnDestroy sets it false.
	/// </summary>
	public static bool monsterMashActive
	{
		get;
		private set;
	} = false;

	[SerializeField] private PhibiansMM_Bucket _bucketPrefab;
	[SerializeField] private Transform _bucketSpawn;
	[SerializeField] private GameEventData _continueEvent;
	[SerializeField] private GameEventData _mixEvent;
	[SerializeField] private GameEventData _pourEvent;
	[SerializeField] private Flammable _flammableObject;
	[SerializeField] private GameObject[] _mixInteractables;
	[SerializeField] private GameObject _pourInteractable;
	[SerializeField] private GameObject _phibianInteractable;
	[SerializeField] private Conversation _phibianDialogue;
	[SerializeField] private Conversation _phibianReactions;
	[SerializeField] private List<GameEventTrigger> _eventsOnInitialize;
	[SerializeField] private List<GameEventTrigger> _eventsOnWin;
	[SerializeField] private Color[] _colors;
	[SerializeField] private GameObject[] _spawnables;
	[SerializeField] private float _spawnDestroyDelay;

	private PhibiansMM_Bucket[] _buckets;
	/// <summary>
	/// Distinct mixture strings in the order they were first lit; each string's position selects
	/// its spawnable.
	/// </summary>
	private List<string> _mixturesUsed = new List<string>();
	private string _currentMixture;
	/// <summary>
	/// Non-null while a spawn or win coroutine runs; CanCook treats that as busy, and each routine
	/// sets it back to null when it ends.
	/// </summary>
	private IEnumerator _spawnItemsRoutine;
	private Conversation _tempConvo;
	private bool _missionComplete;
	/// <summary>
	/// Records whether multiplayer was on at Start, so OnDestroy restarts it only in that case.
	/// </summary>
	private bool _coopCached;

	#endregion Variables

	#region UnityMethods

	private void Start () {
		if (Multiplayer.multiplayer)
		{
			_coopCached = true;
			Multiplayer.EndMultiplayer();
		}
		else
		{
			_coopCached = false;
		}
		// PhibiansMM is 1 while the game runs and 2 after WinRoutine. OnDestroy resets it to 0
		// only from 1, so a win value survives teardown.
		CustomValues.SetCustomValue("PhibiansMM", 1);
		// Only one bucket slot exists, and player indices from mix and pour events index this
		// array, so only index 0 maps to a bucket.
		_buckets = new PhibiansMM_Bucket[1];

		GameEventManager.AddListener(_mixEvent, MixTriggerEvent);
		GameEventManager.AddListener(_pourEvent, MixPouredEvent);
		GameEventManager.AddListener(_continueEvent, MissionContinueEvent);
		_flammableObject.burnStartEvent.AddListener(MixtureLitEvent);
		GameEventManager.Execute(_eventsOnInitialize);

		monsterMashActive = true;
		Multiplayer.UnsplitCamera();
	}

	private void Update () {

		InstantiateBuckets();
		CheckIfBucketsHeld();
		_pourInteractable.SetActive(CanPour());
		_flammableObject.gameObject.SetActive(CanCook());
	}

	private void InstantiateBuckets () {
		// While a mixture is ready to cook, empty slots are not refilled.
		if (CanCook())
		{
			return;
		}
		for (int i = 0; i < _buckets.Length; i++)
		{
			if (_buckets[i] != null) continue;
			// Each slot index places its bucket 3 units further along the spawn point's forward
			// axis.
			PhibiansMM_Bucket bucket = Instantiate(_bucketPrefab, _bucketSpawn.position + _bucketSpawn.forward * i * 3, Quaternion.identity, transform);
			_buckets[i] = bucket;
			bucket.Initialize(_colors);
		}
	}

	private void CheckIfBucketsHeld () {
		bool anyHeld = false;
		foreach (PhibiansMM_Bucket bucket in _buckets)
		{
			if (bucket != null)
			{
				// The collider is off while the bucket is carried and on again once it is dropped.
				bucket.GetComponent<BoxCollider>().enabled = !bucket.IsHeld();

				// The result reflects the last non-null bucket in the array; with a single slot,
				// that is the one bucket.
				anyHeld = bucket.IsHeld();
			}
		}

		SetMixActive(anyHeld);
	}

	#endregion UnityMethods

	#region Methods

	private void MixTriggerEvent (GameEventInfo info) {

		int index = info.GetInt("playerIndex");
		// CanMix caps the bucket at three colors, and AddMixture also requires the bucket to be
		// held.
		if (_buckets[index] != null && _buckets[index].CanMix())
		{
			_buckets[index].AddMixture(info.GetInt("colorIndex"));
			_pourInteractable.SetActive(true);
		}
	}

	private void MixPouredEvent (GameEventInfo info) {
		if (CanPour())
		{
			var child = _buckets[info.GetInt("playerIndex")];
			// Sorting makes the order irrelevant: colors 2,0,1 and 1,2,0 both become "012".
			_currentMixture = string.Join("", child.MixtureSorted());
			// A single color, or repeats of one color, plays quip 1 and clears the mixture; the
			// bucket keeps its colors.
			if (OnlyOneIngredient())
			{
				_currentMixture = "";
				PlayConvoQuip(1);
			}
			else
			{
				PlayConvoQuip(2);
				child.ThrowBucket();
				_pourInteractable.SetActive(false);
				// The thrown bucket's mixture now waits in _currentMixture, and the flammable
				// object is shown so it can be lit.
				_flammableObject.gameObject.SetActive(true);
			}
		}
	}

	private void MixtureLitEvent () {
		if (CanCook())
		{
			int index = 0;
			// A repeated mixture reuses its earlier spawnable, and a new one takes the next slot,
			// clamped to the array. For example, with 3 spawnables a fourth distinct mixture after
			// the win gets index 2.
			if (_mixturesUsed.Contains(_currentMixture))
			{
				index = _mixturesUsed.IndexOf(_currentMixture);
			}
			else
			{
				_mixturesUsed.Add(_currentMixture);
				index = Mathf.Clamp(_mixturesUsed.Count - 1, 0, _spawnables.Length - 1);
			}
			// The third distinct mixture wins once; after that, lighting falls through to normal
			// spawning.
			if (!_missionComplete && _mixturesUsed.Count == 3)
			{
				if (_spawnItemsRoutine == null)
				{
					_spawnItemsRoutine = WinRoutine();
					StartCoroutine(_spawnItemsRoutine);
				}
			}
			else
			{
				// The integer Random.Range excludes its maximum, so the quip is one of 3 to 6.
				PlayConvoQuip(UnityEngine.Random.Range(3, 7));
				_flammableObject.gameObject.SetActive(false);
				if (_spawnItemsRoutine == null)
				{
					_spawnItemsRoutine = SpawnItemsRoutine(index);
					StartCoroutine(_spawnItemsRoutine);
				}
			}
		}
	}

	private void MissionContinueEvent (GameEventInfo info) {
		if (info.GetBool("Continue"))
		{
			// Continuing replays quip 8 and re-enables the phibian interaction; declining runs the
			// win events.
			PlayConvoQuip(8);
			_phibianInteractable.SetActive(true);
		}
		else
		{
			GameEventManager.Execute(_eventsOnWin);
		}
	}

	private void OnDestroy () {
		if (_coopCached)
		{
			Multiplayer.BeginMultiplayer();
		}
		Multiplayer.SplitCamera();
		monsterMashActive = false;
		if (CustomValues.GetCustomValue("PhibiansMM") == 1)
		{
			CustomValues.SetCustomValue("PhibiansMM", 0);
		}
	}

	#endregion Methods

	#region IEnumerators

	private IEnumerator WinRoutine () {
		CustomValues.SetCustomValue("PhibiansMM", 2);
		yield return new WaitForSeconds(0.75f);
		if (_tempConvo != null)
		{
			_tempConvo.StopConversation();
		}
		// The dialogue is started with the first player.
		Instantiate(_phibianDialogue, transform).StartConversation(Actor_Player.players[0]);
		_currentMixture = "";
		_missionComplete = true;
		_spawnItemsRoutine = null;
	}

	private IEnumerator SpawnItemsRoutine (int index) {
		yield return new WaitForSeconds(0.75f);
		// The item appears at the flammable object's position as a child of this object.
		GameObject spawnObj = Instantiate(_spawnables[index], _flammableObject.transform.position, Quaternion.identity, transform);
		CoinExplosion coins = spawnObj.GetComponent<CoinExplosion>();
		if (coins != null)
		{
			// Waits until the coin list exists and has entries, then one more frame. The coins are
			// frozen for 1.5 seconds and then released.
			yield return new WaitUntil(() => coins.coins != null);
			yield return new WaitUntil(() => coins.coins.Count > 0);
			yield return 0;
			DisableObjectDuringSpawn(coins.coins, true);
			yield return new WaitForSeconds(1.5f);
			DisableObjectDuringSpawn(coins.coins, false);
		}
		// Clearing the routine and the mixture ends the busy state, so CanCook stays false until
		// the next pour.
		_spawnItemsRoutine = null;
		_currentMixture = "";
		if (coins != null && coins.coins != null)
		{
			foreach (GameObject go in coins.coins)
			{
				// Each coin is removed _spawnDestroyDelay seconds later; coins already destroyed
				// are skipped.
				if (go != null) Destroy(go, _spawnDestroyDelay);
			}
		}
	}

	#endregion IEnumerators

	#region Functions

	// Returns true when there's at least one bucket containing at least one color
	private bool CanPour () {
		foreach (PhibiansMM_Bucket bucket in _buckets)
		{
			if (bucket != null && bucket.mixture.Count > 0)
			{
				return true;
			}
		}
		return false;
	}

	private bool CanCook () {
		// Cooking requires a poured mixture and no running spawn or win routine.
		if (string.IsNullOrEmpty(_currentMixture))
		{
			return false;
		}
		else if (_spawnItemsRoutine != null)
		{
			return false;
		}
		return true;
	}

	private bool OnlyOneIngredient () {
		// Compares the characters of the sorted string: "11" and "222" count as one ingredient,
		// while "112" does not.
		if (_currentMixture.Length <= 1)
		{
			return true;
		}
		else if (_currentMixture.Length == 2)
		{
			if (_currentMixture[0] == _currentMixture[1])
			{
				return true;
			}
		}
		else if (_currentMixture.Length == 3)
		{
			if (_currentMixture[0] == _currentMixture[1] && _currentMixture[1] == _currentMixture[2])
			{
				return true;
			}
		}
		return false;
	}

	private void PlayConvoQuip (int index) {
		// Stops any running quip first so only one plays at a time.
		if (_tempConvo != null)
		{
			_tempConvo.StopConversation();
		}
		_tempConvo = Instantiate(_phibianReactions, transform);
		// The quip number reaches the reactions conversation through this custom value, set before
		// the conversation starts.
		CustomValues.SetCustomValue("Phibian.MonsterMash.Quip", index);
		_tempConvo.StartConversation(Actor_Player.players[0]);
	}

	private void SetMixActive (bool active) {
		foreach (GameObject go in _mixInteractables)
		{
			go.SetActive(active);
		}
	}

	/// <summary>
	/// Passing true disables each Actor and makes each rigidbody kinematic; passing false restores
	/// both.
	/// </summary>
	private void DisableObjectDuringSpawn (List<GameObject> gos, bool active) {
		foreach (GameObject go in gos)
		{
			Actor a = go.GetComponent<Actor>();
			if (a != null)
			{
				a.enabled = !active;
			}
			if (go.GetComponent<Rigidbody>() != null)
			{
				go.GetComponent<Rigidbody>().isKinematic = active;
			}
		}
	}

	#endregion Functions
}
