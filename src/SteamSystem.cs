/*
 * Connects the game's stat system to Steam through a native binding, covering initialization,
 * integer and float stats, achievement progress, leaderboards and remote file storage.
 * TryInitialize must succeed before Run, because the leaderboard loop only starts when connected
 * and in the Initialized state. Public leaderboard calls only queue work in shared lists. A single
 * polling coroutine drains those lists, using _leaderBoardStatus so that only one lookup, download
 * or upload runs at a time. Stat and achievement calls each start their own coroutine, which first
 * waits until Steam has delivered the user's stats, and ShutDown sets a flag that the polling
 * loops check on their next tick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class SteamSystem : StatSystem {
	protected const int AppID = 0;
	/// <summary>
	/// Set only in TryInitialize, from the result of InitialiseSteam.
	/// </summary>
	bool _connected = false;
	public bool Connected { get { return _connected; } }
	/// <summary>
	/// Set by ShutDown; the leaderboard loop and the leaderboard download wait stop when they see
	/// it.
	/// </summary>
	bool _shutdown = false;
	public override void Run() {
		StartCoroutine(RunSequence());
	}
	/// <summary>
	/// A queued upload: the board it belongs to and the highscore to send.
	/// </summary>
	public class Score {
		public ScoreBoard board;
		public Highscore score;
	}
	Dictionary<string, ScoreBoard> _leaderboards;
	LeaderBoardStatus _leaderBoardStatus;
	/// <summary>
	/// Boards waiting to be looked up and downloaded, taken from index 0; RequestLeaderboard moves
	/// a board to the front.
	/// </summary>
	List<ScoreBoard> _requestedLeaderboards;
	/// <summary>
	/// Uploads waiting for their board to become current; an entry is removed only after a
	/// successful upload.
	/// </summary>
	List<Score> _submittedScores;
	/// <summary>
	/// The outer loop runs at most once, since both of its paths end in break. It creates the
	/// queues, so SubmitScore and LoadScoreboard depend on Run having started it.
	/// </summary>
	IEnumerator RunSequence() {
		while(true) {
			if (!Connected || status != Status.Initialized) {
				break;
			}
			_requestedLeaderboards = new List<ScoreBoard>();
			_submittedScores = new List<Score>();
			_leaderboards = new Dictionary<string, ScoreBoard>();
			_leaderBoardStatus = LeaderBoardStatus.Idle;
			
			status = Status.Running;
			
			Debug.Log("STEAM: Up and running..");
			var realTime = Time.realtimeSinceStartup;
			ScoreBoard leaderboard = null;
			while (true) {
				while (Time.realtimeSinceStartup < realTime) yield return null;
				// Passes of the inner loop are spaced at least 0.05 s of real time apart, which
				// Time.timeScale does not affect.
				realTime = Time.realtimeSinceStartup + 0.05f;
				
				if (_shutdown) {
					Debug.Log("STEAM: Shut down");
					break;
				}
				if (_leaderBoardStatus == LeaderBoardStatus.Idle) {
					// A score is uploaded only when its board is `leaderboard`, the board last
					// passed to FindOrCreateLeaderboard. Otherwise the first queued score's board
					// is moved to the front of the request queue. The lookup below handles it in
					// the same pass, and the upload follows on a later pass.
					if (_submittedScores.Count > 0) {	
						var board = leaderboard;
						var score = _submittedScores.Find(x => x.board == board);
						if (score != null) {
							_leaderBoardStatus = LeaderBoardStatus.Submitting;
							yield return StartCoroutine(SubmitSequence(leaderboard, score));
							// On failure the score stays queued and the pass restarts, so a
							// failing upload is retried every tick.
							if (_leaderBoardStatus == LeaderBoardStatus.Failed) {
								_leaderBoardStatus = LeaderBoardStatus.Idle;
								continue;
							}
						}
						else {
							RequestLeaderboard(_submittedScores[0].board);
						}
					}
					// This also runs right after a successful upload in the same pass, because the
					// submit sequence leaves the status Idle.
					if (_leaderBoardStatus == LeaderBoardStatus.Idle && _requestedLeaderboards.Count > 0) {
						leaderboard = _requestedLeaderboards[0];
						var found = Steam.FindOrCreateLeaderboard(leaderboard.name, Steam.LeaderboardOrdering.DESCENDING, Steam.LeaderboardDisplayType.NUMERICAL);
						if (found) {
							_leaderBoardStatus = LeaderBoardStatus.Requesting;
							yield return StartCoroutine(LoadLeaderboardSequence(leaderboard));
							if (_leaderBoardStatus == LeaderBoardStatus.Failed) {
								_leaderBoardStatus = LeaderBoardStatus.Idle;
								continue;
							}
						}
						else {
							Debug.Log("STEAM: Failed to find or create leaderboard " + leaderboard.name);
							// Dropping the board stops endless retries; a score still queued for
							// it will request it again.
							_requestedLeaderboards.Remove(leaderboard);
						}
					}
				}
			}
			Debug.LogWarning("STEAM: Stopped - " + Connected);
			// Going back to Initialized while still connected lets a later Run start the loop
			// again.
			status = Connected ? Status.Initialized : Status.Uninitialized;
			break;
		}
		
		yield break;
	}
	IEnumerator SubmitSequence(ScoreBoard board, Score score) {
		Debug.Log("STEAM: Trying to submit score on board " + board.name);

		if (_leaderBoardStatus != LeaderBoardStatus.Submitting) {
			Debug.LogError("Bad call.");
			_leaderBoardStatus = LeaderBoardStatus.Failed;
			yield break;
		}
		
		// Ties the score to the board that was looked up; a mismatch throws.
		if (board != score.board) throw new System.Exception();
		
		var date = System.DateTime.FromBinary(score.score.date);
		// Packs year, month, day and difficulty into four detail integers, which FillLeaderboard
		// reads back in the same order.
		var details = new int[] {date.Year, date.Month, date.Day, (int)score.score.difficulty};
		var success = Steam.UploadLeaderboardScore(false, score.score.points, details, 4);
		if (!success) {
			Debug.LogWarning("STEAM: Failed to submit score to server.");
			_leaderBoardStatus = LeaderBoardStatus.Failed;
		}
		else {
			Debug.Log("STEAM: Submitted score " + score.score.points);
			_submittedScores.Remove(score);
			_leaderBoardStatus = LeaderBoardStatus.Idle;
			// Only a successful upload removes the score from the queue.
			Steam.RunCallbacks();
		}
	}
	IEnumerator LoadLeaderboardSequence(ScoreBoard board) {
		var realtime = Time.realtimeSinceStartup;
		while (realtime > Time.realtimeSinceStartup) {
			yield return 0;
		}
		// Asks for the global entries ranked 1 through 10.
		var success = Steam.RequestEntriesLeaderboard(Steam.LeaderboardType.GLOBAL, 1, 10);
		if (success) {
			_leaderBoardStatus = LeaderBoardStatus.Requesting;
		}
		else {
			Debug.LogWarning("STEAM: Failed to download leaderboard on request.");
			_requestedLeaderboards.Remove(board);
			_leaderBoardStatus = LeaderBoardStatus.Failed;
			yield break;
		}
	
		realtime = Time.realtimeSinceStartup + 0.1f;
		// Callbacks start after a 0.1 s grace period; the loop ends when entries are complete,
		// reading throws, the system shuts down or 10 s pass without complete entries.
		var giveUpTime = realtime + 10f;
		while (!_shutdown && Time.realtimeSinceStartup < giveUpTime) {
			if (Time.realtimeSinceStartup >= realtime) {
				Steam.RunCallbacks();
			}
			yield return 0;
			// In the editor entries are never read, so this loop waits there until it gives up.
			if (!Application.isEditor && Steam.LeaderboardStatus() == 2) {
				try {
					var complete = FillLeaderboard(board);
					if (complete) break;
				}
				catch (System.Exception e) {
					Debug.LogWarning(e.Message + "\n" + e.StackTrace);
					break;
				}
			}
		}
		// Whether the entries were complete, unreadable or timed out, the board leaves the queue
		// and the loop returns to Idle. A timed-out board therefore needs a new request.
		_requestedLeaderboards.Remove(board);
		_leaderBoardStatus = LeaderBoardStatus.Idle;
		yield break;
	}
	/// <summary>
	/// Rebuilds board.scores from the downloaded entries. It returns false when an entry can't be
	/// read, which makes the caller keep polling. A failed entry count instead marks the board
	/// loaded with no scores.
	/// </summary>
	static bool FillLeaderboard(ScoreBoard board) {
		board.scores.Clear();
		int count;
		var success = Steam.GetNumberOfLeaderboardEntries(out count);
		if (!success) {
			board.loaded = true;
			return true;
		}
		var details = new int[4];
		for (int i = 0; i < count; i++) {
			ulong userID;
			int rank, score, detailCount;
			// Cleared for each entry so that a row with fewer details does not keep values from
			// the previous row.
			System.Array.Clear(details, 0, details.Length);
			success = Steam.GetLeaderboardEntry(i, out userID, out rank, out score, out detailCount, details, 4);
			if (!success) {
				Debug.LogWarning("STEAM: Failed to get leaderboard entry " + i);
				return false;
			}
			// The name buffer holds at most 11 characters.
			var builder = new StringBuilder(11, 11);
			Steam.GetSteamName(userID, builder, 11);
			var highscore = new Highscore();
			highscore.name = builder.ToString();
			highscore.points = score;
			try {
				// An invalid date, such as a zero month from a cleared detail, throws and is
				// stored as 0.
				var date = new System.DateTime(details[0], details[1], details[2]);
				highscore.date = date.ToBinary();
			}
			catch {
				highscore.date = 0;
			}
			try {
				// Fewer than four details, or a number that Difficulty does not define, falls back
				// to Medium.
				highscore.difficulty = detailCount < 4 || !System.Enum.IsDefined(typeof(Difficulty), details[3]) ? Difficulty.Medium : (Difficulty)details[3];
			}
			catch {
				highscore.difficulty = Difficulty.Medium; // old score probably
			}
			board.scores.Add(highscore);

		}
		board.loaded = true;
		return true;
	}
	public override void ShutDown() {
		// The polling loops see the flag on their next tick, while Steam itself is shut down at
		// once.
		_shutdown = true;
		Steam.RunCallbacks();
		Steam.ShutdownSteam();
	}
	
	public override bool TryInitialize() {
		// Only a call made from Uninitialized proceeds; any other state returns false without
		// touching Steam.
		if (status != Status.Uninitialized) return false;
		status = Status.Initializing;
		try {
			Steam.InitialisitionError error;
			_connected = Steam.InitialiseSteam(AppID, out error);
			if (Connected) Debug.Log("STEAM: Initialized");
			else {
				Debug.Log("STEAM: Init failed: " + error);
				status = Status.Unavailable;
			}
			// The final status is Initialized on connection and Uninitialized otherwise, so a
			// failed attempt can be retried.
			status = Connected ? Status.Initialized : Status.Uninitialized;	
			return Connected;
		}
		catch {
			// An exception from the binding also resets the status so the call can be retried.
			status = Status.Uninitialized;
		}
		return false;
	}
	
	public override void RequestStats() {
		Debug.Log("STEAM: Requesting stats..");
		var success = Steam.RequestStats();
		if (!success) Debug.Log("STEAM: Stats failed to initialize.");
		// The polling coroutine starts even if the request failed, and it keeps running until
		// statsReady is true.
		StartCoroutine(RequestStatsSequence());
	}
	// Just waiting for stats to be available
	IEnumerator RequestStatsSequence() {
		while (!statsReady) {
			var realtime = Time.realtimeSinceStartup + 0.1f;
			while (Time.realtimeSinceStartup < realtime) yield return null;
			Steam.RunCallbacks();
		}
	}
	public override bool statsReady { get { return Steam.StatisticsReceived(); } }
	
	public override void ProgressAchievement(Ach achievement, Stat stat, uint change, uint goal, uint notifyStep) {
		StartCoroutine(ProgressAchievementSequence(achievement, stat, change, goal, notifyStep));
	}
	public override void ProgressSetAchievement(Ach achievement, Stat stat, uint newValue, uint goal, uint notifyStep, bool dontUnlock) {
		StartCoroutine(ProgressSetAchievementSequence(achievement, stat, newValue, goal, notifyStep, dontUnlock));
	}

	public override void UnlockAchievement(Ach achievement) {
		// The unlock is still attempted when stats are not ready; only a warning is logged.
		if (!statsReady) {
			Debug.LogWarning("STEAM: Stats not ready!");
		}
	    var success = Steam.UnlockAchievement(achievement.ToString());
		Steam.RunCallbacks();
	}
	
	IEnumerator ProgressAchievementSequence(Ach achievement, Stat stat, uint change, uint goal, uint notifyStep) {
		if (change == 0) {
			yield break;
		}
		Debug.Log("Changing progress: " + achievement + ": +" + change);
		// Waits for stats by polling every 0.01 s, with no time limit; if the request itself
		// fails, the coroutine ends without changing anything.
		var success = Steam.StatisticsReceived();
		if (!success) {
			success = Steam.RequestStats();
			if (success) {
				success = Steam.StatisticsReceived();
				var realtime = Time.realtimeSinceStartup + 0.01f;
				while (!success) {
					while (Time.realtimeSinceStartup < realtime) yield return null;
					realtime = Time.realtimeSinceStartup + 0.01f;
					Steam.RunCallbacks();
					success = Steam.StatisticsReceived();
				}
			}
		}
		if (!success) {
			yield break;
		}
		int value;
		success = Steam.GetStatisticInt(stat.ToString(), out value);
		if (!success) {
			// A stat that can't be read counts as 0.
			value = 0;
		}
		// Once the stored value reaches goal, nothing more is written.
		if (value < goal) {
			// The result is capped at goal: value 7, change 5 and goal 10 give min(10, 12) = 10.
			var newValue = (int)System.Math.Min(goal, value + change);
			success = Steam.SetStatisticInt(stat.ToString(), newValue);
			if (!success) Debug.Log("STEAM: Achievement progress set failed: " + achievement);
			// This is the smallest multiple of notifyStep above the old value, and progress is
			// shown only when the new value reaches it. For example, value 7 and step 5 give
			// ceil(8/5)*5 = 10, so 12 reports progress but 9 does not. With a step of 0 the
			// threshold is NaN and progress is never reported.
			var prevThreshold = System.Math.Ceiling((double)(value + 1)/notifyStep) * notifyStep;
			if (newValue >= prevThreshold) {
				Steam.RunCallbacks();
				var uValue = (uint) System.Math.Max(0, newValue);
				success = Steam.SetAchievementProgress(achievement.ToString(), uValue, goal);
				if (!success) Debug.Log("STEAM: Achievement progress set failed: " + achievement);
			}
			// Uses the uncapped sum, so value 7 plus change 5 unlocks an achievement with goal 10.
			if ((value + (long)change) >= goal) {
				UnlockAchievement(achievement);
			}
		}
		Steam.RunCallbacks();
		yield break;
	}
	IEnumerator ProgressSetAchievementSequence(Ach achievement, Stat stat, uint newValue, uint goal, uint notifyStep, bool dontUnlock) {
		Debug.Log("Setting progress: " + achievement + ": " + newValue);
		var success = Steam.StatisticsReceived();
		if (!success) {
			success = Steam.RequestStats();
			if (success) {
				success = Steam.StatisticsReceived();
				var realtime = Time.realtimeSinceStartup + 0.01f;
				while (!success) {
					while (Time.realtimeSinceStartup < realtime) yield return null;
					realtime = Time.realtimeSinceStartup + 0.01f;
					Steam.RunCallbacks();
					success = Steam.StatisticsReceived();
				}
			}
		}
		if (!success) {
			Debug.LogWarning("STEAM: Stat request failed.");
			yield break;
		}
		int value;
		success = Steam.GetStatisticInt(stat.ToString(), out value);
		if (!success) {
			value = 0;
		}
		// The stat only rises; a new value at or below the stored one changes nothing.
		if (newValue > value) {
			var cappedValue = (int)System.Math.Min(goal, newValue);
			success = Steam.SetStatisticInt(stat.ToString(), cappedValue);
			if (!success) Debug.Log("STEAM: Achievement progress set failed: " + achievement);
			// Smallest multiple of notifyStep above the old value, as in the additive path.
			var prevThreshold = System.Math.Ceiling((double)(value + 1)/notifyStep) * notifyStep;
			// The positive check also rules out the NaN threshold that a notifyStep of 0 produces.
			if (prevThreshold > 0 && cappedValue >= prevThreshold) {
				Steam.RunCallbacks();
				var uValue = (uint) System.Math.Max(0, cappedValue);
				success = Steam.SetAchievementProgress(achievement.ToString(), uValue, goal);
				if (!success) Debug.Log("STEAM: Achievement progress set failed: " + achievement);
			}
			// The unlock compares the uncapped newValue, and dontUnlock suppresses it.
			if (!dontUnlock && newValue >= goal) {
				UnlockAchievement(achievement);
			}
		}
		Steam.RunCallbacks();
		yield break;
	}
	/// <summary>
	/// Adds change to the stored integer stat; if the stat can't be read, it stays as it was.
	/// </summary>
	static IEnumerator ModifyStatSequence(Stat stat, int change) {
		if (change == 0) {
			yield break;
		}
		var success = Steam.StatisticsReceived();
		if (!success) {
			success = Steam.RequestStats();
			if (success) {
				success = Steam.StatisticsReceived();
				var realtime = Time.realtimeSinceStartup + 0.01f;
				while (!success) {
					while (Time.realtimeSinceStartup < realtime) yield return null;
					realtime = Time.realtimeSinceStartup + 0.01f;
					Steam.RunCallbacks();
					success = Steam.StatisticsReceived();
				}
			}
		}
		if (!success) {
			Debug.LogWarning("STEAM: Stat request failed.");
			yield break;
		}
		int value;
		success = Steam.GetStatisticInt(stat.ToString(), out value);
		if (success) {
			var newValue = value + change;
			Steam.SetStatisticInt(stat.ToString(), newValue);
			Debug.Log("STEAM: Stat modified: " + stat + " (" + change + ")");
		}
		yield break;
	}
	/// <summary>
	/// Float counterpart of the integer version; a failed stat request ends it without logging.
	/// </summary>
	static IEnumerator ModifyStatSequence(Stat stat, float change) {
		if (change == 0f) {
			yield break;
		}
		var success = Steam.StatisticsReceived();
		if (!success) {
			success = Steam.RequestStats();
			if (success) {
				success = Steam.StatisticsReceived();
				var realtime = Time.realtimeSinceStartup + 0.01f;
				while (!success) {
					while (Time.realtimeSinceStartup < realtime) yield return null;
					realtime = Time.realtimeSinceStartup + 0.01f;
					Steam.RunCallbacks();
					success = Steam.StatisticsReceived();
				}
			}
		}
		if (!success) {
			yield break;
		}
		float value;
		success = Steam.GetStatisticFloat(stat.ToString(), out value);
		if (success) {
			var newValue = value + change;
			Steam.SetStatisticFloat(stat.ToString(), newValue);
			Debug.Log("STEAM: Stat modified: " + stat + " (" + change + ")");
		}
		yield break;
	}
	
	public override void ClearStats() {
		StartCoroutine(ClearStatSequence());
	}
	/// <summary>
	/// Waits for stats by polling every 0.1 s. It then sets every stat named in Stat to integer 0
	/// and clears every achievement named in Ach, using the enum member names as Steam names, as
	/// all stat calls here do.
	/// </summary>
	static IEnumerator ClearStatSequence() {
		Debug.Log("STEAM: Clearing all stats and achievements..");
		var success = Steam.StatisticsReceived();
		if (!success) {
			success = Steam.RequestStats();
			if (success) {
				success = Steam.StatisticsReceived();
				var realtime = Time.realtimeSinceStartup + 0.1f;
				while (!success) {
					while (Time.realtimeSinceStartup < realtime) yield return null;
					realtime = Time.realtimeSinceStartup + 0.1f;
					Steam.RunCallbacks();
					success = Steam.StatisticsReceived();
				}
			}
		}
		if (!success) {
			yield break;
		}
		var stats = System.Enum.GetNames(typeof(Stat));
		var statCount = stats.Length;
		for (var i = 0; i < statCount; i++) {
			var stat = stats[i];
			Steam.SetStatisticInt(stat, 0);
		}
		var achievements = System.Enum.GetNames(typeof(Ach));
		var achCount = achievements.Length;
		for (var i = 0; i < achCount; i++) {
			var achievement = achievements[i];
			Steam.ClearAchievement(achievement);
		}
		Debug.Log("..done.");
		yield break;
	}

	public override void ModifyStat(Stat stat, int change) {
		StartCoroutine(ModifyStatSequence(stat, change));
	}
	public override void ModifyStat(Stat stat, float change) {
		StartCoroutine(ModifyStatSequence(stat, change));
	}

	public override void GetStat(Stat stat, out int value) {
		Steam.GetStatisticInt(stat.ToString(), out value);
	}
	public override void GetStat(Stat stat, out float value) {
		Steam.GetStatisticFloat(stat.ToString(), out value);
	}
	
	
	public override void SetStat(Stat stat, int value) {
		Steam.SetStatisticInt(stat.ToString(), value);
	}
	public override void SetStat(Stat stat, float value) {
		Steam.SetStatisticFloat(stat.ToString(), value);
	}
	
	
	
	void RequestLeaderboard(ScoreBoard board) {
		// Removing first keeps each board in the queue only once. For example, [A, B] becomes [B,
		// A] after requesting B, and [C, B, A] after then requesting C.
		_requestedLeaderboards.Remove(board);
		_requestedLeaderboards.Insert(0, board);
	}

	public override void LoadScoreboard(ScoreBoard board) {
		RequestLeaderboard(board);
	}

	/// <summary>
	/// Only queues the score; RunSequence uploads it once its board is current.
	/// </summary>
	public override void SubmitScore(ScoreBoard board, Highscore highscore) {
		var score = new Score();
		score.board = board;
		score.score = highscore;
		_submittedScores.Add(score);
	}

	public override bool supportsFiles {
		get {
			// File storage is reported as unavailable in the editor.
			return !Application.isEditor;
		}
	}
	public override void ReadFile(string fileName, out string output) {
		// Both ReadFile and WriteFile lowercase the name. The match is exact against the listed
		// names, which are read into a buffer of 128 characters.
		fileName = fileName.ToLower();
		Steam.InitialiseRemoteStorage();
		var count = Steam.GetFileCount();
		for (var i = 0; i < count; i++) {
			var builder = new StringBuilder(128, 128);
			int size;
			Steam.GetFileNameAndSize(i, builder, 128, out size);
			if (builder.ToString().Equals(fileName)) {
				// Reads the whole file by its listed size and decodes it as UTF-8.
				var bytes = new byte[size];
				var read = Steam.FileRead(builder.ToString(), bytes, size);
				var encoder = new System.Text.UTF8Encoding();
				output = encoder.GetString(bytes);
				return;
			}
		}
		Debug.Log("File " + fileName + " not found."); 
		// A missing file yields an empty string.
		output = "";
	}
	public override void WriteFile(string fileName, string input) {
		fileName = fileName.ToLower();
		Steam.InitialiseRemoteStorage();
		var encoder = new System.Text.UTF8Encoding();
		var bytes = encoder.GetBytes(input);
		var success = Steam.FileWrite(fileName, bytes, bytes.Length);
		if (success) {
			Debug.Log("STEAM: Saved file " + fileName + ".");
		}
		else {
			Debug.Log("STEAM: Failed to save file " + fileName + ".");
		}
	}						
	/// <summary>
	/// In Idle the loop may start new work; Requesting and Submitting mark a running sequence;
	/// Failed is set by a sequence and reset to Idle by the loop.
	/// </summary>
	private enum LeaderBoardStatus {
		Idle, Requesting, Submitting, Failed
	}
}
