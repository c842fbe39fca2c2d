/*
 * A Wall that adds references to a final door prefab and a hidden material.
 */
using UnityEngine;

public class MapWall : Wall {

		public Spawnable finalDoorPrefab;
		public Material hiddenMaterial;
}
