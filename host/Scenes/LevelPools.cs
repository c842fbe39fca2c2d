// The start's set-up of the level's pools and prefabs: the blocks, walls, traps, doors, the map and the
// treasure that the tower is built of, each a blank placeholder with the scripts its name implies.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The pools that the level draws from, each named "Pool" and its name, holding its prefabs with their chances.</summary>
	static void Pools()
	{
		GameObject effect = Effect("Pickup Sparkle");

		Transform blocks = Pool("Blocks");
		BlockParts<Block>(PoolItem(blocks, "Block", 10, 0));
		Block crumble = BlockParts<Block>(PoolItem(blocks, "Crumble Block", 0.5f, 1));
		Crumble(crumble.transform);
		Block spikes = BlockParts<Block>(PoolItem(blocks, "Spike Block", 0.25f, 1));
		TrapParts<Trap>(spikes.transform, "spikes", new Vector3(0, 1, 0), 0.6f, DeathCause.Spikes);
		Block water = BlockParts<Block>(PoolItem(blocks, "Water Block", 0.25f, 1));
		Trap drown = TrapParts<Trap>(water.transform, "water", new Vector3(0, 1, 0), 0.6f, DeathCause.Drowning);
		drown.linkedKillTrigger.reference = drown.gameObject;
		BlockParts<TreasureSpace>(PoolItem(blocks, "Treasure Space", 2, -0.5f)).treasureChestPrefab = Chest(effect);

		BlockParts<Block>(PoolItem(Pool("LevelBlocks", Clip("block_appear", 0.5f)), "Block", 1, 0));

		Transform walls = Pool("Walls");
		WallParts<Wall>(PoolItem(walls, "Wall", 10, 0));
		Wall spikeWall = WallParts<Wall>(PoolItem(walls, "Spike Wall", 0.25f, 1));
		TrapParts<Trap>(spikeWall.transform, "wall spikes", new Vector3(0, 0, -1), 1f, DeathCause.Spikes);
		Wall tentacleWall = WallParts<Wall>(PoolItem(walls, "Tentacle Wall", 0.25f, 1));
		Trap tentacle = TrapParts<Trap>(tentacleWall.transform, "tentacle", new Vector3(0, 0, -1), 1f, DeathCause.Tentacle);
		tentacle.linkedKillTrigger.reference = Add<Tentacle>(tentacle.gameObject).gameObject;
		Gargoyle(WallParts<Wall>(PoolItem(walls, "Gargoyle Wall", 0.25f, 1)));
		Wall dispenser = WallParts<Wall>(PoolItem(walls, "Dispenser", 0.5f, 0));
		TrapParts<WallDispenser>(dispenser.transform, "dispense", new Vector3(0, 0, -1), 1f, null).spawnTargetTreasure = dispenser.spawnTarget;

		Transform treasure = Pool("Treasure");
		Gems(treasure, effect);
		GoldPile pile = Pile(treasure, effect);
		GameObject stream = PoolItem(treasure, "GoldStream", 1, 0);
		TreasureBody(stream, 0.3f).useGravity = false;
		pile.stream = Add<GoldStream>(stream, s => {
			s.particles = Add<ParticleEmitter>(Obj("Particles", stream.transform));
			s.goldPile = pile;
			s.minValue = 50;
			s.maxValue = 120;
		});
		GameObject key = PoolItem(treasure, "Key", 3, 0);
		TreasureBody(key, 0.3f).useGravity = false;
		Pickup(Add<Key>(key, k => k.pickupEffect = effect));

		Gems(Pool("LevelEndTreasure"), effect);

		GameObject explosion = PoolItem(Pool("BlockExplosion"), "Explosion", 1, 0);
		Anim(explosion, true, Clip("explosion", 1f, (1f, "Destroy")));
		Add<DestroyFunction>(explosion);

		EndGameCrumbleFloor floor = BlockParts<EndGameCrumbleFloor>(PoolItem(Pool("LevelEndBlocks"), "Crumble Floor", 1, 0));
		floor.trapCube = Crumble(floor.transform);
	}

	static Transform Pool(string name, AnimationClip startupAnimation = null)
	{
		return Add<ObjectPool>(Obj("Pool" + name), p => { p.poolName = name; p.startupAnimation = startupAnimation; }).transform;
	}

	/// <summary>A prefab in a pool, with its chance and the difficulty's weight on it.</summary>
	static GameObject PoolItem(Transform pool, string name, float chance, float difficultyModifier)
	{
		GameObject go = Engine.Asset(Obj(name, pool));
		Add<Spawnable>(go, s => { s.chance = chance; s.difficultyModifier = difficultyModifier; });
		return go;
	}

	/// <summary>A cube of the tower's layer that its scripts can slide (a kinematic body), break and fade.</summary>
	static T BlockParts<T>(GameObject go) where T : Block
	{
		go.layer = Layer("ForeMiddleground");
		Add<Rigidbody>(go, r => { r.isKinematic = true; r.useGravity = false; });
		Add<BoxCollider>(go);
		Anim(go, false, Clip("block_disappear", 0.5f, (0.5f, "DestroyBlock")));
		GameObject cube = Obj("cube", go.transform);
		Solid(cube);
		return Add<T>(go, b => b.cube = cube.transform);
	}

	/// <summary>A piece of the tower's wall, one unit behind the blocks, out of the player's way; it spawns what it spawns one unit in front.</summary>
	static T WallParts<T>(GameObject go) where T : Wall
	{
		go.layer = Layer("ForeMiddleground");
		Anim(go, false, Clip("wall_takeblock", 0.5f), Clip("wall_spawnblock", 0.8f), Clip("wall_takedispenser", 1f, (1f, "DestroyBlock")), Clip("wall_replacedispenser", 0.5f));
		GameObject cube = Obj("cube", go.transform);
		Solid(cube);
		GameObject spawnTarget = Obj("Spawn Target", go.transform, new Vector3(0, 0, -1));
		return Add<T>(go, w => { w.cube = cube.transform; w.spawnTarget = spawnTarget.transform; });
	}

	/// <summary>
	/// A trap on a block or wall: it idles until the player comes within reach of the trigger, then plays its
	/// clip and idles again; while the clip plays, its kill trigger (if it has a cause of death) kills in the
	/// middle of that place, so a player who turns back in time from a wider reach lives, and the multiplier
	/// meter rises by one and a half. The clip calls the given methods of the trap's object at their times.
	/// </summary>
	static T TrapParts<T>(Transform host, string name, Vector3 triggerAt, float reach, DeathCause? cause, params (float time, string function)[] events) where T : Trap
	{
		GameObject go = Obj(name, host);
		AnimationClip idle = Clip(name + " idle", 1f);
		idle.wrapMode = WrapMode.Loop;
		AnimationClip fire = Clip(name, 0.6f, events);
		fire.AddEvent(new AnimationEvent { time = 0.6f, functionName = "PlayAnimation", objectReferenceParameter = idle });
		Anim(go, true, idle, fire);
		Add<AnimationFunction>(go);
		KillTrigger killTrigger = null;
		if (cause != null) {
			GameObject kill = Obj("Kill Trigger", go.transform, triggerAt);
			Add<BoxCollider>(kill, c => { c.isTrigger = true; c.size = new Vector3(0.8f, 0.8f, 0.8f); });
			killTrigger = Add<KillTrigger>(kill, k => { k.activatorTag = "Player"; k.cause = cause.Value; k.enabled = 1; });
		}
		T trap = Add<T>(go, t => { t.idleAnimation = idle; t.linkedKillTrigger = killTrigger; t.scoreMultiplier = 1.5f; });
		Add<TrapTrigger>(Obj("Trap Trigger", go.transform, triggerAt), t => { t.target = trap; t.animationClip = fire; t.type = Trigger.TriggerType.Sphere; t.distance = reach; });
		return trap;
	}

	/// <summary>
	/// A gargoyle on a wall, a trap that kills by its shot: its clip shoots to the left along the row from the
	/// place in front of the wall; the shot (a prefab of each gargoyle, so its kill trigger holds the player
	/// at the gargoyle that fired it) passes the gargoyle's own box and is gone after two seconds.
	/// </summary>
	static void Gargoyle(Wall wall)
	{
		GameObject go = TrapParts<Trap>(wall.transform, "gargoyle", new Vector3(0, 0, -1), 1f, null, (0.1f, "Shoot")).gameObject;
		Add<GargoyleShooter>(go, g => g.left = true);
		GameObject shot = Engine.Asset(Obj("Shot", go.transform));
		Add<BoxCollider>(shot, c => { c.isTrigger = true; c.size = Vector3.one * 0.3f; });
		Add<Projectile>(shot);
		Add<KillTrigger>(shot, k => { k.activatorTag = "Player"; k.cause = DeathCause.Gargoyle; k.reference = go; k.enabled = 1; });
		Anim(shot, true, Clip("shot", 2f, (2f, "Destroy")));
		Add<DestroyFunction>(shot);
		Add<ShootFunction>(go, s => {
			s.spawnTarget = wall.spawnTarget;
			s.speed = new Vector3(-4, 0, 0);
			s.shotPrefab = Add<Rigidbody>(shot, r => r.useGravity = false);
			s.ignoreCollider = Add<BoxCollider>(go);
		});
	}

	/// <summary>A crumble trap on a block: stepped on, it shakes, and crashes at the clip's end unless a block holds it up.</summary>
	static CrumbleTrap Crumble(Transform block)
	{
		GameObject go = Obj("crumble", block);
		AnimationClip idle = Clip("crumbleTrap idle", 1f);
		idle.wrapMode = WrapMode.Loop;
		AnimationClip fire = Clip("crumbleTrap", 0.5f, (0.5f, "Crash"));
		Anim(go, true, idle, fire, Clip("crumbleTrap armed", 0.5f));
		CrumbleTrap trap = Add<CrumbleTrap>(go, t => { t.idleAnimation = idle; t.scoreMultiplier = 0.5f; });
		Add<TrapTrigger>(Obj("Trap Trigger", go.transform, new Vector3(0, 0.6f, 0)), t => {
			t.target = trap;
			t.animationClip = fire;
			t.type = Trigger.TriggerType.Sphere;
			t.directions = Trigger.TriggerDirection.OnlyAbove;
			t.distance = 0.8f;
		});
		return trap;
	}

	/// <summary>A door in the wall: it opens with a key and its trigger in front lets the player open and enter it.</summary>
	static Spawnable DoorWall(string name)
	{
		GameObject go = Engine.Asset(Obj(name));
		Wall wall = WallParts<Wall>(go);
		AnimationClip open = Clip("door_open", 0.5f), close = Clip("door_close", 0.5f);
		Anim(wall.cube.gameObject, false, open, close);
		Door door = Add<Door>(wall.cube.gameObject, d => { d.wall = wall; d.open = open; d.close = close; d.soundOpen = Sound("doorOpen"); d.soundLocked = Sound("doorLocked"); });
		Interaction(go.transform, door, new Vector3(0, 0, -1));
		return Add<Spawnable>(go);
	}

	/// <summary>The wall at the bottom holding the map (a scroll, or the disc piece on levels that have one).</summary>
	static Spawnable MapWallPrefab()
	{
		GameObject go = Engine.Asset(Obj("Map Wall"));
		WallParts<MapWall>(go);
		MapWallPickup pickup = Add<MapWallPickup>(go, m => {
			m.mapPickup = Sound("mapPickup");
			m.scroll = Obj("Scroll", go.transform);
			m.piece = Obj("Disc Piece", go.transform);
			m.pickup = Obj("Map", go.transform, new Vector3(0, 0, -0.6f));
		});
		Interaction(go.transform, pickup, new Vector3(0, 0, -1));
		return Add<Spawnable>(go);
	}

	static void Interaction(Transform host, Interactable target, Vector3 at)
	{
		Add<InteractTrigger>(Obj("Interact Trigger", host, at), t => { t.target = target; t.type = Trigger.TriggerType.Sphere; t.distance = 1f; });
	}

	/// <summary>A small body of treasure that the tower stops.</summary>
	static Rigidbody TreasureBody(GameObject go, float size)
	{
		Add<BoxCollider>(go, c => c.size = Vector3.one * size);
		return Add<Rigidbody>(go);
	}

	static void Pickup(MonoBehaviour target)
	{
		Add<PickupTrigger>(target.gameObject, p => { p.target = target; p.distance = 0.6f; });
	}

	/// <summary>The five gems, the rarer worth more.</summary>
	static void Gems(Transform pool, GameObject effect)
	{
		var types = new[] { LootType.BlueGem, LootType.YellowGem, LootType.GreenGem, LootType.RedGem, LootType.WhiteGem };
		for (int i = 0; i < types.Length; i++) {
			LootType type = types[i];
			int rank = i;
			GameObject go = PoolItem(pool, type.ToString(), 5 - rank, 0);
			TreasureBody(go, 0.3f).useGravity = false;
			Pickup(Add<Gem>(go, g => { g.type = type; g.value = 5 * (rank + 1); g.pickupEffect = effect; g.effectColor = Color.white; }));
		}
	}

	/// <summary>A pile of gold: its body is its two sides, which the player passes through.</summary>
	static GoldPile Pile(Transform pool, GameObject effect)
	{
		GameObject go = PoolItem(pool, "GoldPile", 4, 0);
		Add<Rigidbody>(go);
		Anim(go, false, Clip("treasure", 1f), Clip("pile_disappear", 1.5f));
		Collider left = Add<BoxCollider>(Obj("Left", go.transform, new Vector3(-0.15f, 0, 0)), c => c.size = Vector3.one * 0.3f);
		Collider right = Add<BoxCollider>(Obj("Right", go.transform, new Vector3(0.15f, 0, 0)), c => c.size = Vector3.one * 0.3f);
		GoldPile pile = Add<GoldPile>(go, g => { g.left = left; g.right = right; g.value = 25; g.pickupEffect = effect; });
		Pickup(pile);
		return pile;
	}

	/// <summary>A chest that a treasure space may hold: opened with a key, it pays out its value.</summary>
	static TreasureChest Chest(GameObject effect)
	{
		GameObject go = Engine.Asset(Obj("Treasure Chest"));
		TreasureBody(go, 0.8f);
		AnimationClip open = Clip("chest_open", 0.5f);
		Anim(go, false, open);
		TreasureChest chest = Add<TreasureChest>(go, c => { c.minValue = 20; c.maxValue = 60; });
		Openable openable = Add<Openable>(go, o => { o.open = open; o.treasureComponent = chest; o.soundOpen = Sound("chestOpen"); });
		Interaction(go.transform, openable, Vector3.zero);
		return chest;
	}
}
