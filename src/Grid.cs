using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

// Very highly optimized!! Remember to test when changing!
public partial class Grid : MonoBehaviour
{
    public const int Width = 9, Half = 3, TotalWidth = 32;

    public readonly List<Slice> rows = new List<Slice>();

    static float _sightRangeSq;

    public static Grid main;

    public int lockedRow;

    public int topRow;

    public Position nextDoor = GameData.startingDoor;

    public int mapWallColumn = -1;
    
    public Fog fogPrefab;

    public Transform lockedTop;

    bool _currentBuildDone = true;

    bool _endOfLevel;

    SimplexNoiseGenerator _roomGen, _pathGen;

    // These are being reused by CreateSlice(), so make sure to always 
    // fill in a fresh value
    Slice _currentBuildSlice;
    int _currentBuildColumn;
    internal int mapWallSide;

    public void Awake()
    {
        main = this;
        _roomGen = new SimplexNoiseGenerator();
        _pathGen = new SimplexNoiseGenerator();

        _sightRangeSq = GameData.sightRange * GameData.sightRange;
        var loweredThreshold = GameData.info.loweredThreshold;

        Debug.Log("Threshold lowered: " + loweredThreshold);

        // A lowered threshold makes room generation use -0.3 instead of -0.22.
        _roomGen.threshold = loweredThreshold ? -0.3f : -0.22f;
        _roomGen.scaleX = 25f;
        _roomGen.scaleY = 0.25f;
        _roomGen.offset = 9 * GameData.randomSeed;

        _pathGen.threshold = loweredThreshold ? -0.3f : -0.2f;
        _pathGen.scaleX = 0.5f;
        _pathGen.scaleY = 3f;
        _pathGen.offset = 9 * GameData.randomSeed;
    }
    /// <summary>
    /// Generates a block. Does not check if it fits.
    /// </summary>
    public bool generateBlock(int column, int row)
    {
        return (_roomGen.GetBool(column, row) || _pathGen.GetBool(column, row));
    }

    protected IEnumerator Start()
    {
        // Waits two frames so other objects are set up before rows are built.
        yield return null;
        yield return null;

        CreateSlices();

        ReferenceHelper<ThemeHelper>.main.endOfLevel.transform.position = new Vector3(0f, -GameData.info.depth + 1, 0f);
    }

    void CreateSlices()
    {
        // Create the respawn row that has no blocks, 
        // but won't be moved down by DisposeRow either.
        topRow = nextDoor.row - 6;
        int maxRowHeight = nextDoor.row + Half + 2;

        lockedRow = topRow;

        // Rows above topRow are empty placeholders so row numbers match list indices.
        for (int i = 0; i < topRow; i++)
        {
            rows.Add(new Slice());
        }

        // Starts at topRow + 1, leaving row topRow unbuilt; CreateSlice appends at rows.Count, so
        // only the count of calls matters.
        for (int i = topRow + 1; i < maxRowHeight; i++)
        {
            CreateSlice();
        }

        StartCoroutine(AddSlicesSequence());
    }

    public static int Wrap(int i, int totalWidth)
    {
        // Only adds totalWidth once, so inputs below -totalWidth stay negative.
        return i >= 0 ? i : i + totalWidth;
    }

    public static int GetSide(int index)
    {
        // index / 8 is integer division, so the result is already truncated before CeilToInt;
        // columns 0-7 give side 0, 8-15 give 1, and so on.
        return Mathf.CeilToInt(index / 8);
    }

    // Used extensively in critical spots
    public IBlock GetBlock(Position position)
    {
        if (position.row < 0) return null;

        CleanPosition(ref position);

        Slice row;
        IBlock block;
        try
        {
            row = rows[position.row];
            block = row.blocks[position.column];
        }
        catch
        {
            throw new Exception("Position out of range: "
                + position.row + "|" + position.column);
        }

        return block;
    }

    public IBlock GetWall(Position position)
    {
        if (position.row < 0) return null;

        CleanPosition(ref position);

        var row = rows[position.row];
        return row.walls[position.column];
    }

    public Fog GetFog(Position position)
    {
        if (position.row < 0) return null;

        CleanPosition(ref position);

        var row = rows[position.row];
        return row.fog[position.column];
    }

    public void CleanPosition(ref Position position)
    {
        // A position is cleaned only once; callers must not change a clean position's fields and
        // reuse it.
        if (position.clean) return;
        position.clean = true;

        // Be negative... no!
        if (position.row < 0)
        {
            throw new Exception("row is " + position.row);
        }

        // Don't access anything beyond the level end row
        if (position.row > GameData.info.depth)
        {
            throw new Exception("may not access row of level end: "
                + position);
        }

        // Create missing slices
        int safety = 0;
        // Rows requested beyond the current list are generated on demand; TestOverflow limits how
        // many iterations this may take.
        while (position.row >= rows.Count)
        {
            GameManager.TestOverflow(ref safety,
                "Overflow while creating slices: " + position.row);
            CreateSlice();
        }

        // Clean up position, wrap right side into left side
        if (position.column < 0) position.column += TotalWidth;
        // Columns are wrapped by only one TotalWidth, so inputs must be within -32 to 63.
        if (position.column >= TotalWidth) position.column -= TotalWidth;

    }

    public Slice GetRow(Vector2 position)
    {
        var rowInt = Mathf.RoundToInt(position.y);
        if (rowInt < 0 || rowInt >= rows.Count)
        {
            Debug.Log(rowInt);
            throw new Exception("Vertically out of bounds.");
        }

        return rows[rowInt];
    }

    public Slice GetRow(Vector3 position)
    {
        var rowInt = Mathf.RoundToInt(-position.y);
        if (rowInt < 0 || rowInt >= rows.Count)
        {
            Debug.Log(rowInt);
            throw new Exception("Vertically out of bounds.");
        }

        return rows[rowInt];
    }

    public void DisposeRow()
    {
        // Keeps at least nine rows beyond topRow before any are cleared.
        if (rows.Count <= topRow + 3 + 6)
        {
            return;
        }

        for (int i = 0; i < 3; ++i)
        {
            // Never clears the locked row or anything below it; at most three rows are cleared per
            // call.
            if (topRow + 1 >= lockedRow) return;
            if (lockedRow < 3) return;

            StartCoroutine(ClearRowSequence(rows[topRow]));
            ++topRow;

            // Moves the top barrier to follow the cleared rows, three rows above topRow in world
            // space.
            lockedTop.position = new Vector3(0f, 3 - topRow, 0);
        }
    }

    public void LockRow(Slice row)
    {
        if (row.state != Slice.SliceState.Ready)
        {
            Debug.LogError("Row is in wrong state: " + row.state + ", " + row.row);
            return;
        }

        row.state = Slice.SliceState.Locked;

        foreach (IBlock blockAgnostic in row.blocks)
        {
            var block = blockAgnostic as Block;
            if (!block)
            {
                Debug.LogError("No block at " + blockAgnostic.position + "! " + blockAgnostic);
                continue;
            }
            block.locked = true;
        }

        lockedRow = row.row;
    }

    public static bool IsLockable(Slice row)
    {
        // Rows within six of the level end are never locked.
        if (row.row > GameData.info.depth - 6)
        {
            return false;
        }

        if (row.state != Slice.SliceState.Ready)
        {
            Debug.LogError("Row is in wrong state: " + row.state + ", " + row.row);
            return false;
        }

        foreach (IBlock blockAgnostic in row.blocks)
        {
            if (blockAgnostic as Block == null)
            {
                Debug.Log("Block missing:" + row.row);
                return false;
            }

            if (blockAgnostic as TreasureSpace != null)
            {
                Debug.LogError("TreasureSpace found:" + row.row);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Garbage-collects a line.
    /// </summary>
    IEnumerator ClearRowSequence(Slice row)
    {
        // Cleanup
        if (row.state != Slice.SliceState.Locked && row.state != Slice.SliceState.Ready)
        {
            Debug.LogError("Row is in wrong state: " + row.state + ", " + row.row);
            yield break;
        }

        row.state = Slice.SliceState.Disposing;

        // Clear out dead references

        foreach (var wallAgnostic in row.walls)
        {
            var wall = wallAgnostic as Wall;
            if (wall) wall.Unregister(false);
        }

        foreach (var blockAgnostic in row.blocks)
        {
            var block = blockAgnostic as Block;
            if (block) block.Unregister(false);
        }

        foreach (var wallAgnostic in row.walls)
        {
            var wall = wallAgnostic as Wall;
            if (wall) wall.DestroyBlock();

            // Destruction is spread over frames, one cell per frame, to avoid a spike.
            yield return null;
        }

        foreach (var blockAgnostic in row.blocks)
        {
            var block = blockAgnostic as Block;
            if (block)
            {
                block.locked = false; // No more need to unregister lock because the objects die anyway now.
                block.DestroyBlock();
            }

            yield return null;
        }

        if (row.fog != null)
        {
            foreach (var fog in row.fog)
            {
                if (fog) Destroy(fog);

                yield return null;
            }
        }
        // An empty Slice is left in place so the indices of later rows stay unchanged.
        rows[row.row] = new Slice();
    }

    public IEnumerator AddSlicesSequence()
    {
        // Rows are streamed in ahead of the player: instantly up to six rows below, then built
        // over frames up to Half + 2 more.
        while (rows.Count < GameData.info.depth + 1)
        {
            int yPosLow = (int) Player.main.gridPosition.y + 6;
            int yPosHigh = Mathf.Min(yPosLow + Half + 2, GameData.info.depth);

            while (!GameManager.main.enabled)
            {
                yield return null;
            }

            if (rows.Count < yPosLow)
            {
                CreateSlice();
                yield return null;
            }
            else if (rows.Count < yPosHigh)
            {
                EndOfLevelCheck();
                yield return StartCoroutine(BuildSliceSequence());
            }

            yield return null;
        }
    }

    public void EndOfLevelCheck()
    {
        if (_endOfLevel) return;
        if (rows.Count < GameData.info.depth - 20) return;

        _endOfLevel = true;
        ReferenceHelper<ThemeHelper>.main.endOfLevel.SetActiveRecursively(true);
    }

    public void CreateSlice()
    {
        EndOfLevelCheck();

        if (rows.Count >= GameData.info.depth + 1)
        {
            return;
        }

        Profiler.BeginSample("Creating whole slice");
        if (_currentBuildDone)
        {
            StartNewSlice();
        }

        // Generate missing spaces
        while (!_currentBuildDone && _currentBuildColumn < TotalWidth - 2)
        {
            CreateColumn(_currentBuildColumn);
            ++_currentBuildColumn;
        }

        // CreateColumn is expected to leave the build open; if it finished the slice already, the
        // build state is inconsistent.
        if (_currentBuildDone)
        {
            throw new Exception();
        }

        FinishSlice();
        Profiler.EndSample();
    }

    /// <summary>
    /// Generates a slice of rows amortized over frames.
    /// Very highly optimized!! Remember to test when changing!
    /// </summary>
    IEnumerator BuildSliceSequence()
    {
        // Only one slice may be in progress at a time because the build fields are shared with
        // CreateSlice.
        if (!_currentBuildDone) throw new Exception("Build should be done here.");

        StartNewSlice();

        // Generate missing spaces
        while (!_currentBuildDone && _currentBuildColumn < TotalWidth - 2)
        {
            if (!GameManager.main.enabled) yield break;

            CreateColumn(_currentBuildColumn);
            ++_currentBuildColumn;
            yield return null;
        }

        // The loop also exits early when the game is disabled; the slice then stays half built and
        // CreateSlice resumes from _currentBuildColumn.
        if (!_currentBuildDone) FinishSlice();
    }

    void FinishSlice()
    {
        if (_currentBuildSlice.state != Slice.SliceState.Creating)
        {
            Debug.LogError("Row is in wrong state: " + _currentBuildSlice.state + ", " + _currentBuildSlice.row);
            return;
        }
        _currentBuildSlice.state = Slice.SliceState.Ready;

        _currentBuildDone = true;

        // We should @ no way build the wrong row here.
        if (rows.Count != _currentBuildSlice.row)
        {
            throw new Exception("bad row!");
        }

        rows.Add(_currentBuildSlice);

        // A door row's wall exists only after its slice is added, so the door is finished once the
        // list passes that row.
        if (rows.Count > nextDoor.row + 1)
        {
            FinishDoorRoom();
        }

        foreach (IBlock blockAgnostic in _currentBuildSlice.blocks)
        {
            if (blockAgnostic != null)
                blockAgnostic.Registered();
        }

        foreach (IBlock wallAgnostic in _currentBuildSlice.walls)
        {
            if (wallAgnostic != null)
                wallAgnostic.Registered();
        }
    }

    void FinishDoorRoom()
    {
        // Cancel door if there's not enough room left
        const int doorOffset = 4;
        int maxDoorRow = GameData.info.depth - doorOffset;

        // Position is copied here before nextDoor is advanced, so the door looked up is the
        // current one and leadsTo gets the new one.
        Position doorPosition = nextDoor; // We should be modifying the exit door, but it should work

        // Frequency + Nonovercap
        int frequency = GameManager.random.Next(GameData.info.doorFrequencyMin, GameData.info.doorFrequencyMax + 1);
        // The door always moves at least doorOffset rows down, then is capped so it never lands
        // within doorOffset rows of the level end.
        nextDoor.row += Math.Max(doorOffset, frequency);
        nextDoor.row = Math.Min(nextDoor.row, maxDoorRow);

        // Side
        int side = GameManager.random.Next(0, 4);
        int columnOffset = GameManager.random.Next(1, 6);
        // Columns 0-2 of side 0 are never chosen; on other sides the offset 1-5 plus side * 8 is
        // always at least 9.
        nextDoor.column = Math.Max(3, columnOffset + side * 8);

        // Area could include a block instead of a door if this function called e.g. a bit early
        // We jUst go around until we have a door... Except out of bounds.
        Door door = ((Wall)GetWall(doorPosition)).cube.GetComponent<Door>();

        if (door == null)
        {
            // If the expected wall holds no door, the column half a lap round the grid (16 of 32)
            // is tried once before giving up.
            doorPosition.column += 16;
            door = ((Wall)GetWall(doorPosition)).cube.GetComponent<Door>();

            if (door == null)
            {
                Debug.LogError("No door component found at " + doorPosition, ((Wall)GetWall(doorPosition)));
                return;
            }
        }

        // When the cap was hit, the last door leads to the bottom row on the side opposite the
        // player instead.
        if (nextDoor.row >= maxDoorRow)
        {
            // To the opposite side
            int newSide = (Player.main.side + 2) % 4;

            // Closest to bottom
            nextDoor.row = GameData.info.depth - 1;
            nextDoor.column = 3 + newSide * 8;
        }

        door.leadsTo = nextDoor;
    }

    void StartNewSlice()
    {
        if (mapWallColumn == -1)
        {
            mapWallSide = Player.main.side;
            mapWallColumn = 3 + mapWallSide * 8;
        }

        _currentBuildDone = false;
        _currentBuildSlice = new Slice();
        _currentBuildSlice.row = rows.Count;

        // Creates a new pair of rows
        _currentBuildSlice.walls = new IBlock[TotalWidth];
        _currentBuildSlice.blocks = new IBlock[TotalWidth]; // Defaults to null.
        _currentBuildSlice.fog = new Fog[TotalWidth];

        // Starts at -2 so two wall columns are built before column 0; the loops stop at TotalWidth
        // - 2, giving TotalWidth steps per slice.
        _currentBuildColumn = -2; // Walls on the left

        _currentBuildSlice.state = Slice.SliceState.Creating;
    }
    
    static void GetZeroDifficultySpawnable(ref Spawnable randomSpawnable)
    {
        int safety = 0;
        // Keeps drawing random blocks until one has zero difficulty; TestOverflow caps the
        // attempts.
        while (randomSpawnable.difficultyModifier != 0f)
        {
            GameManager.TestOverflow(ref safety, "No block with difficulty modifier = 0 found!");
            randomSpawnable = ObjectPool.GetRandomSpawnable("Blocks");
        }
    }

    /// <summary>
    /// Returns weather or not the block should be hidden.
    /// </summary>
    public static bool GetPosHidden(Position posObject, bool isWall)
    {
        // If the block is above the Player, nope!
        if (posObject.row < main.lockedRow)
        {
            return true;
        }

        // Nah, we're better off seeing walls of unmovable blocks at the sides and
        // The top and bottom walls if the player is directly in the center.
        if (isWall)
        {
            // Walls on a side boundary (column multiple of 8) are shown if the block two columns
            // to the left is visible, so side walls next to seen blocks stay revealed.
            if (posObject.column % 8 == 0)
            {
                posObject.column -= 2;
                if (!GetPosHidden(posObject, false)) return false;
                // Restores the column because posObject is a copy passed by value and is reused
                // for the distance test below.
                posObject.column += 2;
            }
        }

        Vector2 gridPosition = Player.main.gridPosition;
        float difX = gridPosition.x - posObject.column;
        float difY = gridPosition.y - posObject.row;
        float difYSq = difY * difY;

        // <= so if set to 0 it hides everything
        if (IsCloseEnough(difX, difYSq)) return false;
        // The grid wraps horizontally, so distance is also checked one TotalWidth to each side; a
        // player at column 1 sees column 31 as difX -30, and -30 + 32 = 2.
        if (IsCloseEnough(difX + TotalWidth, difYSq)) return false;
        if (IsCloseEnough(difX - TotalWidth, difYSq)) return false;

        return true;
    }

    static bool IsCloseEnough(float difX, float difYSq)
    {
        return difX * difX + difYSq <= _sightRangeSq;
    }

    /// <summary>
    /// The columns round the tower, as a length for the shoves along a row.
    /// </summary>
    public static float size
    {
        get { return TotalWidth; }
    }

    /// <summary>
    /// The columns round the tower.
    /// </summary>
    public int width
    {
        get { return TotalWidth; }
    }

    public Vector3 GetBlockPosition(Position position)
    {
        return Slice.BlockPosition(position.column, position.row);
    }

    /// <summary>
    /// Whether the position lies in a built row and within the columns round the tower.
    /// </summary>
    public static bool IsValidPosition(Position position)
    {
        if (position.row < 0 || position.row >= main.rows.Count) return false;
        if (main.rows[position.row].blocks == null) return false;
        return position.column >= 0 && position.column < TotalWidth;
    }

    public static int GetX(int column)
    {
        return Mathf.RoundToInt(Slice.BlockPosition(column, 0).x);
    }

    public static int GetZ(int column)
    {
        return Mathf.RoundToInt(Slice.BlockPosition(column, 0).z);
    }

    /// <summary>
    /// Builds one column of the slice in the making: its wall, its block and its fog. A door
    /// stands at nextDoor with room in front of it, on a floor of blocks that hold no danger; the
    /// row above the level's end holds the map and the end door and no blocks, and the last row is
    /// the floor that crumbles once the map is taken.
    /// </summary>
    void CreateColumn(int column)
    {
        Slice slice = _currentBuildSlice;
        int row = slice.row;
        int depth = GameData.info.depth;
        column = Wrap(column, TotalWidth);
        var position = new Position(row, column);
        var theme = ReferenceHelper<ThemeHelper>.main;

        // The corner column has no wall; the wall beside a corner stands for both its sides.
        if (column % 8 != 7 && slice.walls[column] == null)
        {
            Spawnable wallSpawnable;
            if (row == nextDoor.row && column == nextDoor.column)
                wallSpawnable = row == depth - 1 ? theme.endDoorWall : theme.doorWall;
            else if (row == depth - 1 && column == mapWallColumn)
                wallSpawnable = theme.scrollBlockPrefab;
            else
                wallSpawnable = ObjectPool.GetRandomSpawnable("Walls");

            var wallObject = (GameObject)Instantiate(wallSpawnable.gameObject, Slice.WallPosition(column, row), Slice.BlockRotation(column));
            var wall = wallObject.GetComponent<Wall>();
            wall.position = position;
            slice.walls[column] = wall;
            if (column % 8 == 6) slice.walls[(column + 2) % TotalWidth] = wall;
        }

        bool doorRoom = row == nextDoor.row && Math.Abs(column - nextDoor.column) <= 1;
        bool doorFloor = row == nextDoor.row + 1 && Math.Abs(column - nextDoor.column) <= 1;

        Spawnable blockSpawnable = null;
        if (row == depth)
            blockSpawnable = ObjectPool.GetRandomSpawnable("LevelEndBlocks");
        else if (row == depth - 1 || doorRoom)
            blockSpawnable = null;
        else if (doorFloor)
        {
            blockSpawnable = ObjectPool.GetRandomSpawnable("Blocks");
            GetZeroDifficultySpawnable(ref blockSpawnable);
        }
        else if (generateBlock(column, row))
            blockSpawnable = ObjectPool.GetRandomSpawnable("Blocks");

        if (blockSpawnable != null)
        {
            var blockObject = (GameObject)Instantiate(blockSpawnable.gameObject, Slice.BlockPosition(column, row), Slice.BlockRotation(column));
            var block = blockObject.GetComponent<Block>();
            block.position = position;
            slice.blocks[column] = block;
        }

        var fog = (Fog)Instantiate(fogPrefab, Slice.BlockPosition(column, row), Slice.BlockRotation(column));
        fog.position = position;
        slice.fog[column] = fog;
    }
}
