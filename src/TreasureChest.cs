/*
 * A chest whose gold value is picked at Start unless preset, and paid out once on pickup in timed
 * chunks with a HUD popup for each.
 */
using UnityEngine;
using System.Collections;

public class TreasureChest : Treasure, IPickup
{
	public int minValue;
	public int maxValue;
	public int value;

	bool _pickedUp;

	public override void Start() {
		base.Start();

		if (value == 0) {
			// The upper bound is exclusive, so min 25 and max 90 give Next(2, 10), which yields a
			// multiple of 10 from 20 to 90.
			value = GameManager.random.Next(minValue / 10, maxValue / 10 + 1) * 10;
		}
	}
	
	public override void Pickup() {
		if (_pickedUp) {
			return;
		}
		
		_pickedUp = true;

		Player.main.OpenContainer(transform);

		Hint.HelpVars.chestOpened = true;

		AchievementHelper.ChestOpened();

		StartCoroutine(Score());
	}
	
	IEnumerator Score() {
		// Pays value times 10 in steps of at most 100 every 0.35 s, so value 25 pays 100, 100,
		// then 50.
		int scoreLeft = value * 10;

		while (scoreLeft > 0) {
			Vector3 position = Camera.main.WorldToViewportPoint(transform.position);
			HudTextEffect effect = (HudTextEffect) Instantiate(ReferenceHelper<GameHelper>.main.hudPickupEffect, position, Quaternion.identity);
			effect.transform.parent = null;
			int addedScore = GameManager.main.AddScore(Mathf.Min(scoreLeft, 100));
			effect.text = "+" + addedScore;
			scoreLeft -= 100;
			GameData.AddLoot(LootType.Gold, addedScore);

			// Wait a bit...
			float wait = Time.time + 0.35f;
			while (Time.time < wait) {
				yield return null;
			}
		}
	}

	public override void CanInteract()
	{
		Hint.HelpVars.atChest = true;
	}

}
