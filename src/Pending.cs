// TEMPORARY: declarations of the game's missing classes, so that the whole build compiles while each is
// written for real in its own file (see the issues). Every piece here goes away.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Detail {}

public class Tentacle : MonoBehaviour { public int intermediateSide; }
public class GargoyleShooter : MonoBehaviour { public bool left, right; }
public class Projectile : MonoBehaviour { public Collider ignoreCollider; }
public class SSAOEffect : Behaviour {}

public class JournalPageManager : MonoBehaviour
{
	public static JournalPageManager main;
	public JournalSection currentSection;
	public event Action<JournalSection> onChangeSection;
	public void RequestSection(JournalSection section, int page) { throw new NotImplementedException(); }
	public void FlipForward() { throw new NotImplementedException(); }
	public void FlipBackward() { throw new NotImplementedException(); }
}

public abstract class JournalVisualButton : MonoBehaviour
{
	public virtual void OnMouseUp() {}
	public virtual void OnMouseExit() {}
	protected void ClickSound() {}
	protected void ShowSelected() {}
	protected void ShowUnselected() {}
}

public class JournalRenderTarget : MonoBehaviour { public void Initialize(int pageNumber) {} }

public static class SceneLocalizer { public static void LocalizeTypes(Transform root) {} }

public class HintEnergy : Hint {}
public class HintScore : Hint {}
public class HintDepth : Hint {}
public class HintMultiplier : Hint {}
public class HintMultiplier2 : Hint {}

public class SoundManagerOptions : MonoBehaviour { public static SoundManagerOptions main; public AudioClip buttonPress, dialogClick, chalkWrite; public AudioClip GetSound(string name) { throw new NotImplementedException(); } }

public static class Stats
{
	public static void UnlockAchievement(Ach a) {}
	public static int GetIntStat(Stat s) { return 0; }
	public static void SetIntStat(Stat s, int v) {}
	public static void ModifyStat(Stat s, int v) {}
	public static void ProgressAchievement(Ach a, Stat s, int change, int goal, int notifyStep) {}
	public static void ProgressSetAchievement(Ach a, Stat s, int value, int goal, int notifyStep, bool dontUnlock) {}
}

public static class StatsHost
{
	public static bool hasStatSystem { get { return false; } }
	public static StatSystem getStatSystem { get { return null; } }
}

public class Highscore
{
	public string name;
	public int points;
	public long date;
	public Difficulty difficulty;
}

public class ScoreBoard
{
	public enum Type { Friends, Global }
	public string name;
	public bool loaded;
	public List<Highscore> scores = new List<Highscore>();
	public int GetScoreIndex(Highscore score) { throw new NotImplementedException(); }
	public virtual void Load() {}
	public virtual void Save() {}
	public virtual void SubmitScore(Highscore score) {}
}

public class LocalScoreBoard : ScoreBoard { public LocalScoreBoard(int levelNumber, Character character) {} }
public class OnlineScoreBoard : ScoreBoard { public OnlineScoreBoard(string levelName, Character character, ScoreBoard.Type type) {} }

public interface IJournalData {}

public class LevelInfo : ContentBase<LevelInfo>, IJournalData
{
	public class PoolItem { public string name; public float chance, modifier; }
	public string name;
	public Theme theme;
	public bool discPiece, gemUpgrade;
	public int depth, difficulty, doorFrequencyMin, doorFrequencyMax, unlocksLevelA, unlocksLevelB;
	public bool noChests, noEndCrumbling, loweredThreshold;
	public PoolItem[] GetPoolInfo(string pool) { return null; }
}

public class LevelProgressInfo
{
	public int id;
	public bool completed;
	public int medalLevel;
	public LevelProgressInfo() {}
	public LevelProgressInfo(int profileId, int levelNumber) { id = levelNumber; }
	public void Reset() { completed = false; medalLevel = 0; }
}

[Serializable]
public class Preference
{
	public string identifier;
	public Preference() {}
	public Preference(string identifier) { this.identifier = identifier; }
	public virtual void Save(bool forceRegistry) {}
}

public static class PreferenceSaver
{
	public static void Load<T>(ref T obj, string identifier, bool forceRegistry) {}
	public static void Save(object obj, string identifier, bool forceRegistry) {}
}

public partial class MeshCombineUtility
{
	static void CopyTangents(int vertexcount, Vector4[] src, Vector4[] dst, ref int offset, Matrix4x4 transform) { throw new NotImplementedException(); }
}

public static class PendingProfile
{
	extension(Profile p)
	{
		public Binds binds { get { throw new NotImplementedException(); } }
		public Vector2Names Dpad { get { throw new NotImplementedException(); } }
	}
}
public class Binds { public KeyCode Forward, Strafe, Backward, StrafeLeft; }
public class Vector2Names { public string x, y; }
