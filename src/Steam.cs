/*
 * Exposes functions of a native library to managed code as static extern P/Invoke bindings,
 * covering Steam start-up and shutdown, user names, leaderboards, statistics, achievements and
 * remote file storage. The class holds no state and no managed logic: each call goes straight to
 * the export of the same name in the library named by the constant. Results come back as return
 * values, as out parameters, or written into buffers the caller supplies.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

class Steam
{
    /// <summary>
    /// Bare library name, shared by every binding below; the .NET loader adds the platform's file
    /// prefix and extension when probing.
    /// </summary>
    const string _SteamInterfaceName = "steaminterface";

    /// <summary>
    /// Each enum here crosses to native code as its underlying int, numbered from zero in
    /// declaration order, so inserting or reordering members changes the values passed;
    /// WRONG_APP_ID goes across as 3, for example.
    /// </summary>
    public enum InitialisitionError
    {
        NONE,
        STEAM_NOT_INITIALISED,
        APP_NOT_SUBSCRIBED,
        WRONG_APP_ID,
        APP_ID_NOT_SUBSCRIBED,
    }

    public enum LeaderboardOrdering
    {
        NONE,
        ASCENDING,
        DESCENDING,
    }

    public enum LeaderboardType
    {
        GLOBAL,
        GLOBAL_AROUND_USER,
        FRIENDS,
    }

    public enum LeaderboardDisplayType
    {
        NONE,
        NUMERICAL,
        SECONDS,
        MILLISECONDS,
    }
    
    /// <summary>
    /// The native side fills error through the out parameter, so read it together with the bool
    /// result.
    /// </summary>
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, EntryPoint="InitialiseSteam")]
    public static extern bool InitialiseSteam(Int32 appID, out InitialisitionError error);
    [DllImport(_SteamInterfaceName)]
    public static extern void ShutdownSteam();
    [DllImport(_SteamInterfaceName)]
    public static extern void RunCallbacks();

    /// <summary>
    /// The caller sizes the StringBuilder, and maxLength should not exceed its capacity, for
    /// example new StringBuilder(128) with maxLength 128. The native side writes into the marshaled
    /// buffer and knows its limit only through this argument.
    /// </summary>
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern void GetSteamName(UInt64 steamID, StringBuilder name, int maxLength);

    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool FindOrCreateLeaderboard(string name, LeaderboardOrdering ordering, LeaderboardDisplayType displayType);

    /// <summary>
    /// Only a pointer to details crosses, so numberOfDetails must not exceed details.Length; a
    /// 3-element array allows at most 3.
    /// </summary>
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern bool UploadLeaderboardScore(bool forceUpdate, Int32 score, Int32[] details, Int32 numberOfDetails);

    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern bool RequestEntriesLeaderboard(LeaderboardType boardType, Int32 rangeStart, Int32 rangeEnd);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern bool GetNumberOfLeaderboardEntries(out Int32 numberOfEntries);
    /// <summary>
    /// Int32 is blittable, so details is pinned rather than copied, and values written by native
    /// code land in the caller's array. maxNumberOfDetails should not exceed details.Length, and
    /// numberOfDetails comes back through its out parameter.
    /// </summary>
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern bool GetLeaderboardEntry(Int32 entry, out UInt64 steamID, out Int32 globalRank, out Int32 score, out Int32 numberOfDetails, Int32[] details, Int32 maxNumberOfDetails);

    [DllImport(_SteamInterfaceName)]
    public static extern int LeaderboardStatus();

    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern bool RequestStats();
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool ClearAchievement(string name);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool UnlockAchievement(string name);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool GetAchievementUnlocked(string name, out bool unlocked);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool SetAchievementProgress(string name, uint currentProgress, uint maxProgress);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool GetStatisticFloat(string name, out float value);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool GetStatisticInt(string name, out int value);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool SetStatisticFloat(string name, float value);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool SetStatisticInt(string name, int value);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern bool StatisticsReceived();
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern bool StatisticsStored();
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern bool AchievementUnlocked();

    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern void InitialiseRemoteStorage();
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern int GetFileSize(string name);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool FileExists(string name);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern int GetFileCount();
    /// <summary>
    /// Same buffer rule as GetSteamName: maxNameLength should not exceed the capacity of name.
    /// </summary>
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern void GetFileNameAndSize(int index, StringBuilder name, int maxNameLength, out int size);
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl)]
    public static extern void GetQuota(out int totalBytes, out int availableBytes);
    /// <summary>
    /// size should not exceed data.Length, because only a pinned pointer to the array is passed.
    /// </summary>
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern bool FileWrite(string name, byte[] data, int size);
    /// <summary>
    /// maxSize bounds what the native side may write into the pinned data array, so it should be no
    /// larger than data.Length.
    /// </summary>
    [DllImport(_SteamInterfaceName, CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
    public static extern int FileRead(string name, byte[] data, int maxSize);
}
