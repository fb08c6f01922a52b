/*
 * Serializable stage entry holding a name, its chunk list, bat spawn patterns and a bat generation
 * probability that defaults to 50.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Stage : ICollectionItem {

	[SerializeField] string _name = "";

	public int BatGenerateProbability = 50;

	public string Name {
		get { return _name; } set { _name = value; }
	}

	public List<Chunk> Chunks = new List<Chunk>();
	public List<BatSpawnPattern> BatSpawnPattern = new List<BatSpawnPattern>();
}
