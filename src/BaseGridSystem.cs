/*
 * Extends the basic grid with tile matrices for several placement layers and with a waiting queue
 * per cell for AI characters. A layer number picks a TileSystem and a brush list. Occupancy checks
 * treat an unknown layer or an out-of-bounds cell as blocked, and Add/SubtractOccupied shift a
 * cell's stored tileset index by an occupied type. RequestSquare puts an AI into the queue of the
 * cell under a world position, records that cell in _occupyPositions and fires the callback of
 * whichever AI heads the queue; LeaveSquare removes it and passes the turn on. Waiting locks live
 * in each cell's queue, and only the AI recorded as the lock's holder may release one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Simulation;
using Rotorz.Tile;
using RAIN.Core;
using UnityEngine;

public class BaseGridSystem : BasicGridSystem
{
    /// <summary>
    /// Pairs a queued AI with the callback to run when that AI becomes the head of its cell's
    /// queue.
    /// </summary>
    private class AIWrapper
    {
        public AI AI;
        public Action OnSquareAvailable;
    }
    
    public const int OccupiedLayer = 0;
    public const int RugLayer = 1;
    public const int DecorationLayer = 2;
    public const int ContainerLayer = 3;
    public const int WallDecorationLayer = 4;
    public const int PersonLayer = 11;
    
    public TileSystem RugMatrix;
    public TileSystem DecorationMatrix;
    public TileSystem ContainerMatrix;
    public TileSystem WallDecorationMatrix;
    public TileSystem PersonMatrix;
    public List<Brush> DecorationBrushes;
    public List<Brush> ContainerBrushes;

    private BoxCollider _Collider;
    /// <summary>
    /// Fetches the BoxCollider with GetComponent on first use and caches it; Unity's null check
    /// also triggers a fresh fetch once the cached collider is destroyed.
    /// </summary>
    public BoxCollider Collider
    {
        get
        {
            return _Collider == null ? _Collider = GetComponent<BoxCollider>() : _Collider;
        }
    }
    
    /// <summary>
    /// One queue per grid cell, indexed by the two cell coordinates; both the array and each queue
    /// are created lazily by GetCharacterQueue.
    /// </summary>
    private CharacterQueue<AIWrapper>[,] _queueMatrix;
    /// <summary>
    /// The cell each AI is queued on. RequestSquare leaves any earlier cell first, so an AI is in
    /// at most one queue, and its key is present exactly while it is queued.
    /// </summary>
    private Dictionary<RAIN.Core.AI, int[]> _occupyPositions = new Dictionary<RAIN.Core.AI, int[]>();
    
    /// <summary>
    /// Hides the base singleton behind a typed view; the cast throws InvalidCastException if the
    /// shared instance is a different grid type.
    /// </summary>
    public new static BaseGridSystem Instance
    {
        get
        {
            return (BaseGridSystem)GridSystem.Instance;
        }
        set
        {
            GridSystem.Instance = value;
        }
    }
    
    public override TileSystem GetOccupiedMatrix(int layer)
    {
        switch (layer)
        {
            case OccupiedLayer:
                return OccupiedMatrix;
            case RugLayer:
                return RugMatrix;
            case DecorationLayer:
                return DecorationMatrix;
            case ContainerLayer:
                return ContainerMatrix;
            case WallDecorationLayer:
                return WallDecorationMatrix;
            case PersonLayer:
                return PersonMatrix;
            default:
                return null;
        }
    }
    
    /// <summary>
    /// Only the decoration and container layers have their own brush lists; the rug, wall
    /// decoration and person layers share OccupiedBrushes with the base layer.
    /// </summary>
    public override List<Brush> GetOccupiedBrushes(int layer)
    {
        switch (layer)
        {
            case OccupiedLayer:
                return OccupiedBrushes;
            case RugLayer:
                return OccupiedBrushes;
            case DecorationLayer:
                return DecorationBrushes;
            case ContainerLayer:
                return ContainerBrushes;
            case WallDecorationLayer:
                return OccupiedBrushes;
            case PersonLayer:
                return OccupiedBrushes;
            default:
                return null;
        }
    }
    
    /// <summary>
    /// Errs toward blocked: a layer with no matrix, or a cell outside the matrix, reports occupied,
    /// so placement and pathing never use it.
    /// </summary>
    public override bool IsOccupied(int x, int z, int layer)
    {
        TileSystem matrix = GetOccupiedMatrix(layer);
        if (matrix == null)
        {
            return true;
        }
        
        if (!matrix.InBounds(x, z))
        {
            return true;
        }
        return matrix.IsSolid(x, z);
    }
    
    public void AddOccupied(Vector3 position, Vector3 scale, int layer, int occupiedType)
    {
        var indicies = BreakUpObstacle(position, scale);
        foreach (var xz in indicies)
        {
            AddOccupied(xz[0], xz[1], layer, occupiedType);
        }
    }
    
    public void SubtractOccupied(Vector3 position, Vector3 scale, int layer, int occupiedType)
    {
        var indicies = BreakUpObstacle(position, scale);
        foreach (var xz in indicies)
        {
            SubtractOccupied(xz[0], xz[1], layer, occupiedType);
        }
    }
    
    /// <summary>
    /// Combines the occupied type with the cell's current tileset index before storing it. For
    /// example, a tile at index 2 with type 1 is stored with value 3, and SubtractOccupied with the
    /// same type would store 2 - 1 = 1. An empty cell uses the type alone.
    /// </summary>
    public void AddOccupied(int x, int z, int layer, int occupiedType)
    {
        TileSystem matrix = GetOccupiedMatrix(layer);
        if (matrix == null)
        {
            return;
        }
        
        if (!matrix.InBounds(x, z))
        {
            return;
        }
        
        TileData data = matrix.GetTile(x, z);
        int occupiedValue = occupiedType;
        if (data != null)
        {
            occupiedValue += data.tilesetIndex;
        }
        SetOccupied(x, z, layer, true, occupiedValue);
    }
    
    public void SubtractOccupied(int x, int z, int layer, int occupiedType)
    {
        TileSystem matrix = GetOccupiedMatrix(layer);
        if (matrix == null)
        {
            return;
        }
        
        if (!matrix.InBounds(x, z))
        {
            return;
        }
        
        TileData data = matrix.GetTile(x, z);
        int occupiedValue = -occupiedType;
        if (data != null)
        {
            occupiedValue += data.tilesetIndex;
        }
        SetOccupied(x, z, layer, true, occupiedValue);
    }
    
    /// <summary>
    /// Sizes the array from OccupiedMatrix the first time it is called, so the matrix must be set
    /// up before any square is requested or queried. Even read-only callers such as IsSquareEmpty
    /// allocate the cell's queue.
    /// </summary>
    CharacterQueue<AIWrapper> GetCharacterQueue(int x, int y)
    {
        if (_queueMatrix == null) // lazy init
        {
            _queueMatrix = new CharacterQueue<AIWrapper>[OccupiedMatrix.RowCount, OccupiedMatrix.ColumnCount];
        }
        if (_queueMatrix[x,y] == null) // lazy init
        {
            _queueMatrix[x,y] = new CharacterQueue<AIWrapper>();
        }
        return _queueMatrix[x,y];
    }
    
    /// <summary>
    /// Converts the position to a single cell by passing a unit scale to BreakUpObstacle and taking
    /// the first result. An AI that already waits elsewhere leaves that queue first, which keeps
    /// the _occupyPositions key unique for the Add below.
    /// </summary>
    public void RequestSquare(Vector3 position, AI ai, int priority, Action onSquareAvailable)
    {
        if (IsOccupyingSquare(ai))
        {
            LeaveSquare(ai);
        }
        
        var xz = BreakUpObstacle(position, Vector3.one).First();
        if (!OccupiedMatrix.InBounds(xz[0], xz[1]))
        {
            // Out-of-bounds requests are dropped before anything is recorded, so the AI ends up in
            // no queue and IsOccupyingSquare returns false.
            return;
        }
        
        CharacterQueue<AIWrapper> queue = GetCharacterQueue(xz[0], xz[1]);
        _occupyPositions.Add(ai, xz);
        AIWrapper wrapper;
        queue.Join(wrapper = new AIWrapper
        {
            AI = ai,
            OnSquareAvailable = onSquareAvailable
        }, priority);
        // The callback runs right away, inside this call, when the new AI lands at the head of the
        // queue, for example on an empty cell or when its priority beats everyone waiting.
        if (queue.First() == wrapper)
        {
            NotifyFirstCharacter(xz);
        }
    }
    
    /// <summary>
    /// Runs the OnSquareAvailable callback of the current head and does nothing when First() gives
    /// null.
    /// </summary>
    void NotifyFirstCharacter(int[] square)
    {
        if (!OccupiedMatrix.InBounds(square[0], square[1]))
        {
            return;
        }
        
        AIWrapper wrapper = GetCharacterQueue(square[0], square[1]).First();
        if (wrapper != null)
        {
            wrapper.OnSquareAvailable();
        }
    }
    
    public void LeaveSquare(AI ai)
    {
        if (!IsOccupyingSquare(ai))
        {
            throw new CharacterAIException("RequestSquare", string.Format("{0} cannot dequeue if not in queue.", ai.Body.name));
        }
        
        var xz = _occupyPositions[ai];
        if (!OccupiedMatrix.InBounds(xz[0], xz[1]))
        {
            return;
        }
        
        CharacterQueue<AIWrapper> queue = GetCharacterQueue(xz[0], xz[1]);
        // Read before Remove, because afterwards First() would already be the next AI, and that AI
        // would never be told the square is free.
        bool wasFirst = queue.First().AI == ai;
        queue.Remove(x => x.AI == ai);
        // When this AI headed the queue, the new head is notified before this AI's position is
        // forgotten.
        if (wasFirst)
        {
            NotifyFirstCharacter(xz);
        }
        _occupyPositions.Remove(ai);
    }
    
    /// <summary>
    /// Reports whether no AI is queued on the cell. Tile occupancy is not checked here, and an
    /// out-of-bounds position counts as not empty.
    /// </summary>
    public bool IsSquareEmpty(Vector3 position)
    {
        var xz = BreakUpObstacle(position, Vector3.one).First();
        if (!OccupiedMatrix.InBounds(xz[0], xz[1]))
        {
            return false;
        }
        
        CharacterQueue<AIWrapper> queue = GetCharacterQueue(xz[0], xz[1]);
        return queue.Count == 0;
    }
    
    public bool IsOccupyingSquare(AI ai)
    {
        return _occupyPositions.ContainsKey(ai);
    }

    /// <summary>
    /// Collects every cell that is free in the base occupancy check and has an empty queue, then
    /// picks one at random and returns its centre. For example, cell (3, 7) gives (3.5, 0, 7.5).
    /// </summary>
    public Vector3 GetRandomFreePosition()
    {
        var freePositions = new List<int[]>();
        for (int firstIndex = 0; firstIndex < OccupiedMatrix.RowCount; firstIndex++)
        {
            for (int secondIndex = 0; secondIndex < OccupiedMatrix.ColumnCount; secondIndex++)
            {
                if (IsOccupied(firstIndex, secondIndex) == false)
                {
                    if (IsSquareEmpty(new Vector3(firstIndex + 0.5f, 0, secondIndex + 0.5f)) == true)
                    {
                        freePositions.Add(new[] { firstIndex, secondIndex });
                    }
                }
            }
        }

        if (freePositions.Count > 0)
        {
            var freePosition = freePositions.GetRandomElement();
            return new Vector3(freePosition[0] + 0.5f, 0, freePosition[1] + 0.5f);
        }
        // Falls back to the centre of cell (0, 0) when no cell is free, even if that cell is
        // taken.
        return new Vector3(0.5f, 0, 0.5f);
    }

    /// <summary>
    /// Locks the queue on the cell under the position. Unlike the release, this does not require
    /// the locker to be queued there.
    /// </summary>
    public void LockSquareForWaiting(Vector3 position, AI locker)
    {
        var xz = BreakUpObstacle(position, Vector3.one).First();
        if (!OccupiedMatrix.InBounds(xz[0], xz[1]))
        {
            return;
        }

        CharacterQueue<AIWrapper> queue = GetCharacterQueue(xz[0], xz[1]);
        queue.LockForWaiting(locker);
    }

    /// <summary>
    /// Throws unless the AI is queued and is the lock holder on its recorded cell, so a lock taken
    /// by position can only be released through the AI's own queue entry.
    /// </summary>
    public void ReleaseSquareForWaiting(AI ai)
    {
        if (!IsOccupyingSquare(ai) || !HasLockedForWaiting(ai))
        {
            throw new CharacterAIException("ReleaseSquareForWaiting", "Cannot release square that you did not lock.");
        }

        var xz = _occupyPositions[ai];
        if (!OccupiedMatrix.InBounds(xz[0], xz[1]))
        {
            return;
        }

        CharacterQueue<AIWrapper> queue = GetCharacterQueue(xz[0], xz[1]);
        queue.ReleaseForWaiting();
    }

    public bool IsLockedForWaiting(Vector3 position)
    {
        var xz = BreakUpObstacle(position, Vector3.one).First();
        if (!OccupiedMatrix.InBounds(xz[0], xz[1]))
        {
            return false;
        }

        CharacterQueue<AIWrapper> queue = GetCharacterQueue(xz[0], xz[1]);
        return queue.IsLockedForWaiting();
    }

    /// <summary>
    /// True only when the AI is queued and the queue of its recorded cell names it as the Locker.
    /// </summary>
    public bool HasLockedForWaiting(AI ai)
    {
        if (!IsOccupyingSquare(ai))
        {
            return false;
        }

        var xz = _occupyPositions[ai];
        if (!OccupiedMatrix.InBounds(xz[0], xz[1]))
        {
            return false;
        }

        return GetCharacterQueue(xz[0], xz[1]).Locker == ai;
    }
}
