/*
 * Asset listing enemy levels, each pairing a prefab with a mesh and colour used for display.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LeveledEnemyData", menuName = "PRIDETIX/Leveled Enemy")]
public class LeveledEnemyData : ScriptableObject
{
	[System.Serializable]
	public class EnemyLevel
    {
		public GameObject prefab;
		public Mesh displayMesh;
		public Color displayColor;
    }

	public List<EnemyLevel> enemyLevels;
}
