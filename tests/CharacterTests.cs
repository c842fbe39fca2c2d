using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CharacterTests
{
	static readonly LevelTests.Near Near = new LevelTests.Near();

	static Block At(int row, int column) { return Grid.main.GetBlock(new Position(row, column)) as Block; }

	static void Dan(int seed) { LevelTests.Level(seed, character: Character.Dan); }

	const string StepRight = "hold Horizontal 1|wait 0.25|release Horizontal|wait 1";

	static void Type(string commands) { Game.Type(commands.Split('|')); }

	[Fact]
	public void ANewProfilePlaysLevelOneAsDan()
	{
		Game.Menu();
		Game.NewProfile(1, "Alice");
		List<string> log = LevelTests.Log();
		LevelTests.ForgetPools();
		Game.Type("click Map", "wait 1", "click @Location 1", "wait 2", "click Enter temple", "wait 1", "click Dan", "wait 4");
		Assert.IsType<Dan>(Player.main);
		Game.Type("hold Horizontal 1", "wait 0.3", "release Horizontal", "wait 1");
		Assert.True(Player.main.gridPosition.x > 3.5f);
		Assert.DoesNotContain(log, line => line.Contains("Exception"));
	}

	[Fact]
	public void DanJumpsTwiceHangsPushesBlocksBreaksACrumbleTrapAndThrowsDynamite()
	{
		// A jump and a second one in the air; then up against a ledge he holds on below its top and jumps off onto it.
		Dan(4);
		Game.Type("button Jump", "wait 0.2", "button Jump", "wait 1.5");
		Assert.True(Hint.HelpVars.jumpedDouble);
		Game.Type("button Jump", "wait 0.3", "hold Horizontal 1", "wait 0.5");
		Assert.Equal(new Vector2(3.2f, 4.7f), Player.main.gridPosition, Near);
		Game.Type("button Jump", "wait 0.1", "release Horizontal", "wait 1");
		Assert.Equal(new Vector2(3.6f, 4f), Player.main.gridPosition, Near);

		// The block over his head goes up; at once again, his strength is spent and nothing moves.
		Dan(7);
		Block above = At(5, 3), under = At(7, 4);
		Type("hold Vertical 1|button Action|release Vertical|wait 0.4|hold Vertical 1|button Action|release Vertical|wait 1");
		Assert.Same(above, At(4, 3));
		Assert.Equal(Slice.BlockPosition(3, 4), above.transform.position);
		Assert.Null(At(5, 3));
		// One step right, the block under his feet goes down, and he with it.
		Type(StepRight + "|hold Vertical -1|button Action|release Vertical|wait 1.5");
		Assert.Same(under, At(8, 4));
		Assert.Equal(7, Mathf.RoundToInt(Player.main.gridPosition.y));

		// A crumble trap pushed against a block: that block gives way, the trap takes its place, crashes and breaks.
		Dan(56);
		Block crumble = At(6, 5), next = At(6, 6);
		Type(StepRight + "|hold Horizontal 1|button Action|release Horizontal|wait 4");
		Assert.Same(next, At(6, 9));
		Assert.False(crumble);
		Assert.True(Hint.HelpVars.pushed && Hint.HelpVars.crumbleBroken);

		// Action alone throws dynamite at the blocks ahead; they break, he is out of reach.
		Dan(7);
		List<string> log = LevelTests.Log();
		Game.Type("button Action", "wait 3");
		Assert.Contains("Boom!", log);
		Assert.Null(At(6, 5));
		Assert.Null(At(7, 4));
		Assert.False(Player.main.dying);

		// Round the corner to the next side.
		Dan(15);
		Game.Type("hold Horizontal 1", "wait 2", "release Horizontal", "wait 0.5");
		Assert.Equal(2, Player.main.intermediateSide);
		Assert.Equal(new Vector2(10.1f, 6f), Player.main.gridPosition, Near);
	}

	[Fact]
	public void AnnBreaksABlockWithHerAxeAndHangsOnAWallWhileHerStrengthLasts()
	{
		LevelTests.Level(7);
		Type(StepRight + "|button Action|wait 1");
		Assert.Null(At(6, 5));

		// Hanging spends strength, which the HUD's bar shows; she jumps off onto the ledge.
		LevelTests.Level(4);
		Game.Type("button Jump", "wait 0.3", "hold Horizontal 1", "wait 1.5");
		Assert.Equal(new Vector2(3.2f, 4.7f), Player.main.gridPosition, Near);
		float strength = Player.main.strength;
		Assert.InRange(strength, 0.5f, 0.9f);
		Assert.Equal(strength * 100, GameObject.Find("Strength").guiTexture.pixelInset.height, 1);
		Game.Type("button Jump", "wait 0.1", "release Horizontal", "wait 1");
		Assert.Equal(new Vector2(3.6f, 4f), Player.main.gridPosition, Near);

		// Held on, she lets go once her strength is gone.
		LevelTests.Level(4);
		Game.Type("button Jump", "wait 0.3", "hold Horizontal 1", "wait 4");
		Assert.Equal(4.7f, Player.main.gridPosition.y, 1);
		Game.Type("wait 4");
		Assert.True(Player.main.gridPosition.y > 5.5f);
	}

	[Fact]
	public void AShoveAtNothingOrIntoAFullRowMovesNothingTheCornerBlockGoesOffTheEdgeAndAFallEndsTheGameOnce()
	{
		Dan(29);
		Type("hold Horizontal 1|button Action|release Horizontal|wait 0.1");
		Assert.True(Player.main.strength < 0.5f);
		Type("hold Horizontal 1|wait 1|release Horizontal|wait 1|hold Horizontal 1|button Action|release Horizontal|wait 2");
		Assert.Null(At(6, 7));
		Assert.True(Hint.HelpVars.pushedEdge);

		Dan(1);
		List<string> log = LevelTests.Log();
		Block beside = At(6, 5);
		Type(StepRight + "|hold Horizontal 1|button Action|release Horizontal|wait 2");
		Assert.Same(beside, At(6, 5));
		Assert.Equal(new Position(6, 5), beside.position);
		Assert.DoesNotContain(log, line => line.Contains("Exception"));

		// A fall ends the game once: one game over, one respawn.
		Player.main.Die(new DieArgs(DeathCause.Falling));
		Game.Type("wait 2", "key Space", "wait 1");
		Assert.Single(log, "Game Over");
		Assert.Single(log, "respawn..");
	}

	[Fact]
	public void PositionsAreCountedFromASideAndRoundTheTower()
	{
		Assert.Equal(new Position(5, 1), GameManager.ApplySide(new Position(5, 9), 1));
		Assert.Equal(new Position(5, 26), GameManager.ApplySide(new Position(5, 2), 1));
		Assert.Equal(new Position(5, 15), GameManager.ApplySide(new Position(5, 7), -1));
		Assert.Equal(new Position(7, 6), new Vector2(7.4f, 5.9f) + new Position(1, -1));
	}
}
