using System;
using UnityEngine;

/// <summary>
/// A cell of the grid: its row (growing downward) and its column round the tower. clean is set
/// once Grid.CleanPosition has wrapped the column and made sure the row exists.
/// </summary>
[Serializable]
public struct Position
{
	public int row;
	public int column;
	public bool clean;

	public Position(int row, int column)
	{
		this.row = row;
		this.column = column;
		clean = false;
	}

	/// <summary>
	/// The cell nearest to a grid position, which holds the column in x and the row in y.
	/// </summary>
	public static Position RoundFromVector(Vector2 vector)
	{
		return new Position(Mathf.RoundToInt(vector.y), Mathf.RoundToInt(vector.x));
	}

	/// <summary>
	/// The cell at an offset from the cell nearest to a grid position (the column in x, the row in y), as
	/// the player looks for the blocks round him.
	/// </summary>
	public static Position operator +(Vector2 gridPosition, Position offset)
	{
		Position position = RoundFromVector(gridPosition);
		return new Position(position.row + offset.row, position.column + offset.column);
	}

	/// <summary>
	/// One key for each cell of a cleaned position; GameManager.visiblePositions is keyed by it.
	/// </summary>
	public override int GetHashCode()
	{
		return row * Grid.TotalWidth + column;
	}

	public override string ToString()
	{
		return "(" + row + ", " + column + ")";
	}
}
