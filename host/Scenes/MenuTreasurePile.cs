// The start's set-up of the menu's treasure pile, where the loot of a finished level rains down: the
// spawner with its coins and gems (prefabs), the gold stacks, the floor and the score window.
using UnityEngine;

public static partial class Scenes
{
	static void TreasurePile()
	{
		var pile = Obj("Treasure pile");
		Add<BoxCollider>(Obj("Treasure floor", pile.transform, new Vector3(0, -0.1f, 0)), b => b.size = new Vector3(3, 0.2f, 3));
		var spawner = Obj("Treasure spawner", pile.transform, new Vector3(0, 2, 0));
		for (int i = 0; i < 3; i++) {
			var stack = Obj("Gold stack " + (i + 1), spawner.transform, new Vector3(i - 1, -2, 1));
			Add<MeshRenderer>(stack);
			Add<MenuTreasureGoldStack>(stack);
		}
		var window = Obj("Score window");
		var score = Add<ScoreWindowScript>(window, w => {
			w.text = Gui("Score", window.transform, 0.5f, 0.6f);
			w.multiplier = Gui("Factor", window.transform, 0.5f, 0.5f);
		});
		window.SetActiveRecursively(false);
		Add<MenuTreasureSpawner>(spawner, s => {
			s.container = pile.transform;
			s.coin = Treasure("Coin");
			s.bounceCoin = Treasure("Bounce coin");
			s.blueGem = Treasure("Blue gem"); s.yellowGem = Treasure("Yellow gem"); s.greenGem = Treasure("Green gem");
			s.redGem = Treasure("Red gem"); s.whiteGem = Treasure("White gem");
			s.goldSounds = new[] { Sound("gold 1"), Sound("gold 2") };
			s.gemSounds = new[] { Sound("gem 1"), Sound("gem 2") };
			s.scoreWindow = score;
		});
	}

	/// <summary>A piece of treasure (a prefab): a small box with a body, kept still until it is thrown.</summary>
	static Rigidbody Treasure(string name)
	{
		var go = Obj(name);
		Add<MeshRenderer>(go);
		Add<BoxCollider>(go, b => b.size = new Vector3(0.1f, 0.05f, 0.1f));
		Add<MenuTreasure>(go);
		var body = Add<Rigidbody>(go, r => r.isKinematic = true);
		Engine.Asset(go);
		return body;
	}
}
