/*
 * A grid block that, when shown, spawns either a treasure chest or a random pooled treasure in its
 * place and then destroys itself. Start makes the choice, and every spawned treasure joins the
 * game manager's treasure list.
 */
using UnityEngine;

public class TreasureSpace : Block
{
	public int treasureChestChance = 10;
	bool _spawnChest;
	Spawnable _spawnable;

	public TreasureChest treasureChestPrefab;

	public override void Start() {
		base.Start();
		
		// The chance is one in treasureChestChance, so 10 gives 1 in 10. No chest spawns in the
		// last column or in column width/2-1 of each grid width, or when chests are turned off.
		// With width 8 this excludes columns 7 and 3.
		bool spawnChest = GameManager.random.Next(0, treasureChestChance) == 0 && position.column % Grid.main.width != Grid.main.width-1 && position.column % Grid.main.width != Grid.main.width/2-1 && !GameData.info.noChests;

		if (spawnChest) {
			_spawnChest = true;
		} else {
			ObjectPool pool = ObjectPool.GetPool("Treasure");
			if (pool.CanGetSpawnable()) {
				_spawnable = pool.GetRandomSpawnable();
				
				// Keep keys and gold streams from spawning on space block spawn areas.
				while (_spawnable.GetComponent<Key>() || _spawnable.GetComponent<GoldStream>()) {
					_spawnable = pool.GetRandomSpawnable();
					if (_spawnable == null) {
						break;
					}
				}
			}
		}
	}
	
	public override void Show(bool playAnimation, bool gameManagerReady) {
		if (_spawnChest) {
			SpawnChest();
		} else {
			SpawnTreasure();
		}

		// The block is destroyed only if its row and column exist in the grid; otherwise an error
		// is logged and the block stays.
		if (Grid.main.rows.Count <= position.row) {
			Debug.LogError("I wasn't registered right it seems (rows)! " + Grid.main.rows.Count + "<>" + position.row, this);
			return;
		}
		if (Grid.main.rows[position.row].blocks.Length <= position.column) {
			Debug.LogError("I wasn't registered right it seems (columns)!", this);
			return;
		}

		DestroyBlock();
	}
	
	void SpawnChest() {
		GameObject chestObj = (GameObject)GameObject.Instantiate(treasureChestPrefab.gameObject, transform.position, transform.rotation);
		
		Treasure treasure = chestObj.GetComponent<Treasure>();
		if (!treasure) {
			Debug.LogError("Missing treasure component!", chestObj);
			return;
		}
		
		// This loop runs before the chest is added, so the chest does not ignore itself; new
		// chests pass through existing treasures and the player.
		foreach (Treasure t in GameManager.main.treasures) {
			if (t.collider) {
				Physics.IgnoreCollision(treasure.collider, t.collider);
			}
		}
		Physics.IgnoreCollision(treasure.collider, Player.main.colliderA);
		Physics.IgnoreCollision(treasure.collider, Player.main.colliderB);

		GameManager.main.treasures.Add(treasure);
	}
	
	void SpawnTreasure() {
		if (_spawnable == null) {
			return;
		}

		// Passed by reference so the call can swap the prefab.
		GameManager.KeyCheck(ref _spawnable, "Treasure");

		GameObject treasureObj = (GameObject) GameObject.Instantiate(_spawnable.gameObject, transform.position, transform.rotation);
		
		Treasure treasure = treasureObj.GetComponent<Treasure>();
		if (!treasure) {
			Debug.LogError("Missing treasure component!", treasureObj);
			return;
		}
		
		if (treasureObj.animation) {
			treasureObj.animation.Play("treasure");
		}
		
		GameManager.main.treasures.Add(treasure);
	}
}
