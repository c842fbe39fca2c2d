/*
 * Scores a wall action that spawns a block, with -1 for walls that may not spawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class SpawnBlockAction : WallAction {
	public SpawnBlockAction(Wall wall, int distance) : base(wall) {
		// Only columns whose remainder mod 8 lies between 2 and 5 qualify, so column 10 passes and
		// column 14 does not.
		if (wall.position.column % 8 == 0
			|| wall.position.column % 8 == 1
			|| wall.position.column % 8 == 6
			|| wall.position.column % 8 == 7) {
			priority = -1;
			return;
		}
		
		IBlock existingBlock = Grid.main.GetBlock(wall.position);
		
		if (existingBlock != null) {
			priority = -1;
			return;
		}
		
		float playerHeight = -Player.main.gridPosition.y;
		priority = 2 * DistanceCloseToWeight(distance, 3.5f) + 2 * HeightWeight(wall.position.row, playerHeight, 4f) + 6 * SpaceRatioWeight(0.4f) + 6 * TimeWeight(wall.lastTimeBlockTaken, 35f) + 6 * TimeWeight(wall.lastTimeBlockSpawned, 35f);
		// The weights total 22, so the sum is averaged, then scaled by 10 and shifted down by 10;
		// if every term returned 1, this gives 0.
		priority = priority * 10 / 22 - 10;
	}
	
	public override IEnumerator Sequence() {
		// The wall runs its own spawn coroutine, and this sequence waits until it finishes.
		yield return wall.StartCoroutine(wall.SpawnBlockSequence());
	}
}
