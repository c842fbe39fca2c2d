using UnityEngine;

/// <summary>
/// Base class for StatSystems, inherits MonoBehavior to allow StatSingleton to automatically find child classes.
/// </summary>
public abstract class StatSystem : MonoBehaviour
{
    /// <summary>
    /// The order of members is the lifecycle order, from not ready up to running each frame.
    /// </summary>
    public enum Status
    {
        Unavailable = 0,
        /// <summary>
        /// Unavailable and Uninitialized share the value 0, so a status of 0 compares equal to both
        /// and ToString may report either name; a switch over Status cannot list both as cases.
        /// </summary>
        Uninitialized = 0,
        /// <summary>
        /// Initializing through Running follow on as 1, 2 and 3, so later states compare greater
        /// than earlier ones; adding a member in the middle shifts every value after it.
        /// </summary>
        Initializing,
        Initialized,
        Running
    }

    /// <summary>
    /// Public so Unity serializes it and shows it in the inspector; a value saved in a scene or
    /// prefab overrides the zero default.
    /// </summary>
    public Status status;

    /// <summary>
    /// Called by StatSingleton.SetupStats, checks initializes Steam and
    /// prepares it for use
    /// </summary>
    /// <returns>True if initialization was successful.</returns>
    public abstract bool TryInitialize();

    /// <summary>
    /// Called by StatSingleton.SetupStats, requests initial stats from StatSystem.
    /// Recieveing these stats is StatSystem's responsibility.
    /// </summary>
    public abstract void RequestStats();

    /// <summary>
    /// Called every frame by StatSingleton.Update, for Steam anyway this calls
    /// SteamAPI.RunCallbacks.
    /// </summary>
    public abstract void Run();

    /// <summary>
    /// Called by StatSingleton.OnDestroy, override if necessary.
    /// </summary>
    public abstract void ShutDown();

    /// <summary>
    /// Override if the statSystem needs to test wether or not it's requested data is loaded
    /// </summary>
    public abstract bool statsReady { get; }

    /// <summary>
    /// Indicates wether the system supports reading/writing files
    /// </summary>
    public abstract bool supportsFiles { get; }

    #region Statistics API
    /// <summary>
    /// Adjusts an achievement's goal. E.g. a 'Walk 10 meters' achievement with 1 meter set as the notifyStep
    /// will notify the user when they enter a new 'notifyStep meter'.
    /// </summary>
    /// <param name="achievement">The achievement to progress, string is handled by steam.</param>
    /// <param name="stat">Usually a stat of a similar nature to the achievement, unused for Steam.</param>
    /// <param name="change">The amount that goal should change</param>
    /// <param name="goal">The total goal to be reached.</param>
    /// <param name="notifyStep">The amount of steps between 0 and goal to notify the user at.</param>
    public abstract void ProgressAchievement(Ach achievement, Stat stat, uint change, uint goal, uint notifyStep);
    /// <summary>
    /// Sets an achievement to a specific goal. E.g. a 'Walk 10 meters' achievement with 1 meter set as the notifyStep
    /// will notify the user when they enter a new 'notifyStep meter'.
    /// </summary>
    /// <param name="achievement">The achievement to progress, string is handled by steam</param>
    /// <param name="stat">Usually a stat of a similar nature to the achievement, unused for Steam.</param>
    /// <param name="newValue">The new value of goal</param>
    /// <param name="goal">The total goal to be reached.</param>
    /// <param name="notifyStep">The amount of steps between 0 and goal to notify the user at.</param>
    /// <param name="dontUnlock">Avoids immediately unlocking the achievement when the new value is as big as or bigger than goal.</param>
    public abstract void ProgressSetAchievement(Ach achievement, Stat stat, uint newValue, uint goal, uint notifyStep, bool dontUnlock);

    /// <summary>
    /// Unlocks outright, whatever progress the achievement has.
    /// </summary>
    public abstract void UnlockAchievement(Ach achievement);

    /// <summary>
    /// Int and float overloads are separate; a call with an integer literal binds to the int
    /// version, so the stat's stored type decides which overload callers must use.
    /// </summary>
    public abstract void ModifyStat(Stat stat, int change);
    public abstract void ModifyStat(Stat stat, float change);
    /// <summary>
    /// Out parameters must be assigned by every override, even when the stat cannot be read.
    /// </summary>
    public abstract void GetStat(Stat stat, out int value);
    public abstract void GetStat(Stat stat, out float value);
    public abstract void SetStat(Stat stat, int value);
    public abstract void SetStat(Stat stat, float value);

    /// <summary>
    /// Returns nothing, so results must arrive through the implementing system's own path.
    /// </summary>
    public abstract void LoadScoreboard(ScoreBoard board);

    /// <summary>
    /// Submits one highscore.
    /// </summary>
    /// <param name="board">The scoreboard for the level (for now just levels)</param>
    /// <param name="score">The name, points, date and difficulty of the run</param>
    public abstract void SubmitScore(ScoreBoard board, Highscore score);
    #endregion

    #region Files API
    /// <summary>
    /// Only usable on systems that support it. (Check with statSystem.supportsFiles).
    /// Fills output with the contents of the local file called filename.
    /// </summary>
    /// <param name="fileName">Local file filename</param>
    /// <param name="output">variable to hold the file contents.</param>
    public abstract void ReadFile(string fileName, out string output);
    /// <summary>
    /// Only usable on systems that support it. (Check with statSystem.supportsFiles).
    /// Puts the contents of input into a local file with filename fileName
    /// </summary>
    /// <param name="fileName">local filename</param>
    /// <param name="input">the line to write</param>
    public abstract void WriteFile(string fileName, string input);
    #endregion

    #region Debug API
    /// <summary>
    /// Resets all stats in the loaded Statsystem.
    /// </summary>
    public abstract void ClearStats();
    #endregion
};
