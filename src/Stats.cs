/// <summary>
/// The game's achievement and stat calls, passed on to the host's StatSystem. Without one (see
/// StatsHost.hasStatSystem) they are dropped and every stat reads 0.
/// </summary>
public static class Stats
{
	public static void UnlockAchievement(Ach achievement)
	{
		if (StatsHost.hasStatSystem) StatsHost.getStatSystem.UnlockAchievement(achievement);
	}

	public static int GetIntStat(Stat stat)
	{
		var value = 0;
		if (StatsHost.hasStatSystem) StatsHost.getStatSystem.GetStat(stat, out value);
		return value;
	}

	public static void SetIntStat(Stat stat, int value)
	{
		if (StatsHost.hasStatSystem) StatsHost.getStatSystem.SetStat(stat, value);
	}

	public static void ModifyStat(Stat stat, int change)
	{
		if (StatsHost.hasStatSystem) StatsHost.getStatSystem.ModifyStat(stat, change);
	}

	public static void ProgressAchievement(Ach achievement, Stat stat, int change, int goal, int notifyStep)
	{
		if (StatsHost.hasStatSystem) StatsHost.getStatSystem.ProgressAchievement(achievement, stat, (uint)change, (uint)goal, (uint)notifyStep);
	}

	public static void ProgressSetAchievement(Ach achievement, Stat stat, int newValue, int goal, int notifyStep, bool dontUnlock)
	{
		if (StatsHost.hasStatSystem) StatsHost.getStatSystem.ProgressSetAchievement(achievement, stat, (uint)newValue, (uint)goal, (uint)notifyStep, dontUnlock);
	}
}
