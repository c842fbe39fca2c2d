/*
 * Tracks one achievement per challenge. Each challenge holds a goal, the stat used for progress
 * and a stillPossible flag that Failed clears, and its constructor resets that stat to zero.
 * LevelChallenge reports depth reached and unlocks at level completion if it was never failed.
 * TimeChallenge counts calls to Tick and, depending on TimeType and SucceedType, unlocks or fails
 * when the count reaches the goal, when the level is exited or when OnConditionMet is called.
 */
using UnityEngine;

internal sealed class TimeChallenge : Challenge
{
    private int _seconds;
    private readonly TimeType _timeType;
    private readonly SucceedType _succeedType;
    /// <summary>
    /// Ticks since the last progress report; a report is sent every fifth tick.
    /// </summary>
    private int _limiter;
    /// <summary>
    /// Number of ticks before which nothing is reported or decided.
    /// </summary>
    private readonly int _minimum;

    public TimeChallenge(int minimum, int limit, TimeType timeType, SucceedType succeedType, Ach achievement, Stat stat,
        int notifyStep)
        : base(limit, achievement, stat, notifyStep)
    {
        _timeType = timeType;
        _succeedType = succeedType;
        _minimum = minimum;
    }

    public enum TimeType
    {
        AtLeast,
        AtMost
    }

    public enum SucceedType
    {
        Exit,
        MeetCondition,
        DontFail
    }

    /// <summary>
    /// Trace for goal 40, minimum 0 and AtMost: it reports at 5, 10 and so on up to 35, then fails
    /// at 40. With minimum 50 and goal 120, the limiter keeps counting during the wait, so the
    /// first report comes at 50 and then every five ticks up to 115.
    /// </summary>
    public void Tick()
    {
        if (!stillPossible) return;

        _limiter++;
        _seconds++;
        if (_seconds < _minimum)
            return;

        if (_seconds >= goal)
        {
            // AtLeast unlocks here only for DontFail. Unlock leaves stillPossible set, so later
            // ticks reach it again; Exit and MeetCondition wait for their own calls.
            if (_timeType == TimeType.AtLeast && _seconds >= goal)
            {
                if (_succeedType == SucceedType.DontFail)
                {
                    Unlock();
                }
            }
            else if (_timeType == TimeType.AtMost && _seconds >= goal)
            {
                Failed();
            }
        }
        else if (_limiter >= 5)
        {
            _limiter = 0;
            Stats.ProgressSetAchievement(achievement, stat, _seconds, goal, notifyStep, true);
            Debug.Log("Tick " + achievement + _seconds + ": " + goal);
        }
    }

    /// <summary>
    /// Only Exit challenges are decided here: AtLeast needs the goal reached, and AtMost needs it
    /// not yet reached. An AtMost challenge that hit the goal was already failed in Tick.
    /// </summary>
    public void OnLevelComplete()
    {
        if (!stillPossible) return;
        if (_succeedType != SucceedType.Exit) return;

        if (_timeType == TimeType.AtLeast)
        {
            if (_seconds >= goal)
            {
                Unlock();
            }
            else
            {
                Failed();
            }
        }
        else if (_timeType == TimeType.AtMost && _seconds < goal)
        {
            Unlock();
        }
    }

    /// <summary>
    /// Makes the same decision as OnLevelComplete, for MeetCondition challenges.
    /// </summary>
    public void OnConditionMet()
    {
        if (!stillPossible) return;
        if (_succeedType != SucceedType.MeetCondition) return;

        if (_timeType == TimeType.AtLeast)
        {
            if (_seconds >= goal)
            {
                Unlock();
            }
            else
            {
                Failed();
            }
        }
        else if (_timeType == TimeType.AtMost && _seconds < goal)
        {
            Unlock();
        }
    }
}

public sealed class LevelChallenge : Challenge
{
    private int _progress;

    public LevelChallenge(int depth, Ach achievement, Stat stat, int notifyStep)
        : base(depth, achievement, stat, notifyStep)
    {
    }

    /// <summary>
    /// Reports only when depth passes the last reported depth by more than notifyStep. With step
    /// 25, depth 20 is ignored, 26 is reported, and the next report needs more than 51.
    /// </summary>
    public void Progress(int depth)
    {
        if (!stillPossible) return;
        if (depth <= _progress + notifyStep)
            return;
        _progress = depth;

        Stats.ProgressSetAchievement(achievement, stat, depth, goal, notifyStep, true);
        Debug.Log("Progressed challenge " + achievement + " to " + depth);
    }

    /// <summary>
    /// Reaching the exit without Failed having been called unlocks the achievement, whatever
    /// progress was reported.
    /// </summary>
    public void OnLevelComplete()
    {
        if (!stillPossible) return;

        Unlock();
    }
}

public abstract class Challenge
{
    public Ach achievement;
    protected Stat stat;
    protected bool stillPossible;
    protected int notifyStep;
    protected readonly int goal;

    protected Challenge(int goal, Ach achievement, Stat stat, int notifyStep)
    {
        this.achievement = achievement;
        this.goal = goal;
        this.stat = stat;
        this.notifyStep = notifyStep;
        stillPossible = true;
        // Each new challenge zeroes its stat, so progress restarts whenever a challenge is
        // created.
        Stats.SetIntStat(this.stat, 0);

        Debug.Log("Created challenge " + achievement);
    }

    public void Failed()
    {
        stillPossible = false;
        Debug.Log("Failed challenge " + achievement);
    }

    protected void Unlock()
    {
        Stats.UnlockAchievement(achievement);
        Debug.Log("Completed challenge " + achievement);
    }
}
