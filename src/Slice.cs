using UnityEngine;

/// <summary>
/// One row of the grid: a block, a wall and a fog piece for each of its columns. Each side of the
/// tower holds eight columns; the eighth is the corner. Rows go down one unit each.
/// </summary>
public class Slice
{
	public enum SliceState { Creating, Ready, Locked, Disposing }

	public int row;
	public SliceState state;
	public IBlock[] blocks;
	public IBlock[] walls;
	public Fog[] fog;

	/// <summary>
	/// Blocks stand four units out from the centre of the tower; the corner column stands on the
	/// diagonal.
	/// </summary>
	public static Vector3 BlockPosition(int column, int row)
	{
		return OnSide(column, row, -4f);
	}

	/// <summary>
	/// Walls stand one unit behind the blocks, so the walls of columns 6 and 8 of two sides meet
	/// at the same place.
	/// </summary>
	public static Vector3 WallPosition(int column, int row)
	{
		return OnSide(column, row, -3f);
	}

	/// <summary>
	/// Turned to face the centre of the tower from the column's side.
	/// </summary>
	public static Quaternion BlockRotation(int column)
	{
		return Quaternion.Euler(0, -90 * Grid.GetSide(column), 0);
	}

	static Vector3 OnSide(int column, int row, float depth)
	{
		int side = Grid.GetSide(column);
		return GameManager.ApplySide(new Vector3(column - side * 8 - 3, -row, depth), -side);
	}
}
