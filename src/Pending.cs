// TEMPORARY: declarations of the game's missing classes, so that the whole build compiles while each is
// written for real in its own file (see the issues). Every piece here goes away.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public struct Position
{
	public int row, column;
	public bool clean;
	public Position(int row, int column) { this.row = row; this.column = column; clean = false; }
	public static Position RoundFromVector(Vector2 v) { throw new NotImplementedException(); }
	public static Position operator +(Vector3 a, Position b) { throw new NotImplementedException(); }
	public static Position operator +(Position a, Position b) { throw new NotImplementedException(); }
}

public class Slice
{
	public enum SliceState { Creating, Ready, Locked, Disposing }
	public int row;
	public SliceState state;
	public IBlock[] blocks;
	public IBlock[] walls;
	public Fog[] fog;
	public static Vector3 BlockPosition(int column, int row) { throw new NotImplementedException(); }
	public static Vector3 WallPosition(int column, int row) { throw new NotImplementedException(); }
	public static Quaternion BlockRotation(int column) { throw new NotImplementedException(); }
}

public class Spawnable : MonoBehaviour
{
	public float chance;
	public float difficultyModifier;
}

public class Sensor : MonoBehaviour
{
	public bool Touching;
	public RaycastHit[] obstacles = new RaycastHit[0];
	public void Start() {}
	public void Update() {}
}

public class SimplexNoiseGenerator
{
	public float threshold, scaleX, scaleY, offset;
	public bool GetBool(int x, int y) { throw new NotImplementedException(); }
}

public class Tentacle : MonoBehaviour { public int intermediateSide; }
public class GargoyleShooter : MonoBehaviour { public bool left, right; }
public class Projectile : MonoBehaviour { public Collider ignoreCollider; }

public class ReferenceHelper<T> : MonoBehaviour where T : ReferenceHelper<T>
{
	public static T main;
	public static TC Get<TC>(string name) where TC : Component { throw new NotImplementedException(); }
}

public class HintEnergy : Hint {}
public class HintScore : Hint {}
public class HintDepth : Hint {}
public class HintMultiplier : Hint {}
public class HintMultiplier2 : Hint {}

public class SoundManagerPlayer : MonoBehaviour { public AudioClip touchGround, tentacle; public AudioClip GetSound(string name) { throw new NotImplementedException(); } }
public class SoundManagerMain : MonoBehaviour { public static SoundManagerMain main; public AudioClip keySpawn, gemSpawn; public AudioClip GetSound(string name) { throw new NotImplementedException(); } }
public class SoundManagerTheme : MonoBehaviour { public static SoundManagerTheme main; public AudioClip GetSound(string name) { throw new NotImplementedException(); } }

public partial class Grid
{
	public int width { get { throw new NotImplementedException(); } }
	public static float size;
	public Vector3 GetBlockPosition(Position p) { throw new NotImplementedException(); }
	public static bool IsValidPosition(Position p) { throw new NotImplementedException(); }
	public static int GetX(int column) { throw new NotImplementedException(); }
	public static int GetZ(int column) { throw new NotImplementedException(); }
	void CreateColumn(int column) { throw new NotImplementedException(); }
}

public partial class GameManager
{
	IEnumerator RunLevelSequence() { throw new NotImplementedException(); }
}

public partial class MeshCombineUtility
{
	static void CopyTangents(int vertexcount, Vector4[] src, Vector4[] dst, ref int offset, Matrix4x4 transform) { throw new NotImplementedException(); }
}

