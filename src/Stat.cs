/// <summary>
/// Named statistics, each pinned to an explicit integer so its code stays the same if names are
/// reordered. Codes run from 0 to 37 without gaps; MAP_SURVIVAL_TIME_A is 2, while its B and C
/// siblings sit at 36 and 37.
/// </summary>
public enum Stat
{
	POINTS = 0,
	MOST_TRIGGERED = 1,
	MAP_SURVIVAL_TIME_A = 2,
	LONGEST_FALL = 3,
	KEYS = 4,
	HIGHEST_LOOT = 5,
	GRABBING_TRAPS = 6,
	GEMS_YELLOW = 7,
	GEMS_WHITE = 8,
	GEMS_RED = 9,
	GEMS_GREEN = 10,
	GEMS_BLUE = 11,
	DOUBLE_JUMPS = 12,
	DOORS = 13,
	DESCENDED = 14,
	CHESTS = 15,
	BLOCKS_PUSHED = 16,
	BLOCKS_HACKED = 17,
	DISC_PIECES = 18,
	MEDALS_WOOD = 19,
	MEDALS_SILVER = 20,
	MEDALS_GOLD = 21,
	MEDALS_BRONZE = 22,
	LEVELS_DAN = 23,
	LEVELS_ANN = 24,
	FRIENDS = 25,
	COUNT_CHESTS_NO_DIE = 26,
	METERS_SPEEDRUN = 27,
	METERS_NO_TREASURE = 28,
	METERS_NO_TRAPS = 29,
	METERS_NO_POWER = 30,
	METERS_NO_JUMP = 31,
	METERS_NO_DOORS = 32,
	METERS_NEVER_STAND = 33,
	METERS_NEVER_RESPAWNED = 34,
	METERS_ATLANTIS_EXTREME = 35,
	MAP_SURVIVAL_TIME_B = 36,
	MAP_SURVIVAL_TIME_C = 37
}
