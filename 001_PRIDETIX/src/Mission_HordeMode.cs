/*
 * Only holds a mission data reference set in the inspector; no behaviour runs.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class Mission_HordeMode : MonoBehaviour {

	#region Variables

	[SerializeField] private MissionData _missionData;

	#endregion Variables
}
