using System;
using System.Xml.Serialization;

/// <summary>
/// One level's settings, read from its XML file: what the map, the journal and the level generator
/// need, and the chances of the spawnables in the level's pools.
/// </summary>
[Serializable]
public class LevelInfo : ContentBase<LevelInfo>, IJournalData
{
	public string name;
	public Theme theme;
	public int depth;
	/// <summary>
	/// 0 means none was set; the menu then derives it from the depth.
	/// </summary>
	public int difficulty;
	public bool discPiece;
	public bool gemUpgrade;
	public bool noChests;
	public bool noEndCrumbling;
	public bool loweredThreshold;
	public int doorFrequencyMin;
	public int doorFrequencyMax;
	/// <summary>
	/// Level numbers that completing this one unlocks; 0 for none.
	/// </summary>
	public int unlocksLevelA;
	public int unlocksLevelB;

	[XmlArrayItem("pool")]
	public Pool[] pools = new Pool[0];

	/// <summary>
	/// The spawnables' settings of the named pool, or null when the file has none for it.
	/// </summary>
	public PoolItem[] GetPoolInfo(string pool)
	{
		foreach (Pool p in pools)
		{
			if (p.name == pool) return p.items;
		}
		return null;
	}

	public class Pool
	{
		[XmlAttribute]
		public string name;
		[XmlElement("item")]
		public PoolItem[] items = new PoolItem[0];
	}

	public class PoolItem
	{
		[XmlAttribute]
		public string name;
		[XmlAttribute]
		public float chance;
		[XmlAttribute]
		public float modifier;
	}
}
