/*
 * Abstract base for actions that expose a Priority, which defaults to -1, and a coroutine
 * Sequence. It adds helpers that turn amounts, distances, elapsed time, heights and the visible
 * wall-to-block ratio into integer weights from 0 to 10. BlockAction and WallAction add the block
 * or wall that an action works on.
 */
using System.Collections;
using UnityEngine;

internal abstract class Action : IAction
{
    public const int FactorLow = 2;
    public const int FactorMed = 4;
    public const int FactorHigh = 6;

    public abstract IEnumerator Sequence();

    protected int priority = -1;

    public int Priority
    {
        get { return priority; }
    }

    /// <summary>
    /// Flips a 0 to 10 weight, so 3 becomes 7.
    /// </summary>
    protected static int Inverse(int weight)
    {
        return 10 - weight;
    }

    /// <summary>
    /// Integer division truncates, so an amount of 3 on a scale of 6 gives 5; any amount at or over
    /// the scale gives 10.
    /// </summary>
    protected static int AmountWeight(int amount, int scale)
    {
        if (amount < scale)
        {
            return amount * 10 / scale;
        }

        return 10;
    }

    protected static int DistanceWeight(int distance)
    {
        if (distance < 10)
        {
            return distance;
        }

        return 10;
    }

    protected static int DistanceCloseToWeight(int distance, float target)
    {
        // The gap is doubled, so each half unit away costs one point. A distance of 7 with target
        // 5 gives 6, and a gap of 5 or more gives 0.
        var difference = Mathf.Abs(distance - target)*2;
        if (difference < 10)
        {
            return Mathf.RoundToInt(10 - difference);
        }

        return 0;
    }

    /// <summary>
    /// time is a past Time.time value, so half of scaleDuration elapsed gives 5.
    /// </summary>
    protected static int TimeWeight(float time, float scaleDuration)
    {
        var elapsed = Time.time - time;

        if (elapsed < scaleDuration)
        {
            return Mathf.RoundToInt(elapsed*10/scaleDuration);
        }

        return 10;
    }

    /// <summary>
    ///     Get a [0-10] multiplier based on cube to wall ratio.
    /// </summary>
    public static int InverseSpaceRatioWeight(float scaleAmount)
    {
        // No visible blocks gives 10, and blocks with no walls give 0, before any ratio is
        // computed. A ratio below desiredBlockWallRatio gives 10, and one more than scaleAmount
        // above it gives 0.
        var blocks = GameManager.main.visibleBlockCount;
        var walls = GameManager.main.visibleWallCount;
        if (blocks == 0)
            return 10;
        if (walls == 0)
            return 0;
        var ratio = (1f*walls)/blocks;

        var difference = ratio - GameManager.main.desiredBlockWallRatio;

        if (difference < 0)
            return 10;
        if (difference > scaleAmount)
            return 0;

        return Mathf.RoundToInt(difference*10/scaleAmount);
    }

    /// <summary>
    ///     10 minus <see cref="InverseSpaceRatioWeight" />
    /// </summary>
    public static int SpaceRatioWeight(float scaleAmount)
    {
        return 10 - InverseSpaceRatioWeight(scaleAmount);
    }

    /// <summary>
    /// Maps actual values from reference minus scale up to reference plus scale onto weights from
    /// 10 down to 0; actual equal to reference gives 5.
    /// </summary>
    public int HeightWeight(float actual, float reference, float scale)
    {
        var distance = actual - reference;

        if (distance < -scale) return 10;
        if (distance > scale) return 0;

        return Mathf.RoundToInt(5 - distance*5/scale);
    }
}

internal abstract class BlockAction : Action
{
    protected Block block;

    protected BlockAction(Block block)
    {
        this.block = block;
    }
}

internal abstract class WallAction : Action
{
    protected Wall wall;

    protected WallAction(Wall wall)
    {
        this.wall = wall;
    }
}
