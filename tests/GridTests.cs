/*
 * Each test gets a grid from NewGrid, with 4 by 4 tile systems for the occupied and rug layers,
 * and calls BaseGridSystem directly. Occupancy works as a count per cell and layer: every amount
 * added must be subtracted before the cell reads free. A square requested by several characters
 * forms a queue in which only the head's callback fires. Leaving hands the square to the next
 * waiter, and a waiter can leave without disturbing the head.
 */
using System.Collections.Generic;
using RAIN.Core;
using Rotorz.Tile;
using UnityEngine;
using Xunit;

// The shop floor grid (first-commit BaseGridSystem): occupancy on layers and characters queueing for a square.
[Collection("PlayerLoop")]
public class GridTests
{
    static BaseGridSystem NewGrid()
    {
        PlayerLoop.Reset();
        var grid = new GameObject("Grid").AddComponent<BaseGridSystem>();
        // Only the occupied and rug layers get a matrix; PersonLayer has none, which the last
        // check of the first test relies on.
        grid.OccupiedMatrix = new GameObject("Occupied").AddComponent<TileSystem>();
        grid.OccupiedMatrix.CreateSystem(4, 4);
        grid.RugMatrix = new GameObject("Rug").AddComponent<TileSystem>();
        grid.RugMatrix.CreateSystem(4, 4);
        return grid;
    }

    [Fact]
    public void OccupancyAddsUpPerLayerAndFreesWhenAllIsSubtracted()
    {
        var grid = NewGrid();
        // The world point (1.5, 0, 1.5) with size one falls on cell (1, 1), as the checks below
        // show; the 2 added here and the 3 added next make 5.
        grid.AddOccupied(new Vector3(1.5f, 0f, 1.5f), Vector3.one, BaseGridSystem.OccupiedLayer, 2);
        grid.AddOccupied(1, 1, BaseGridSystem.OccupiedLayer, 3);
        Assert.True(grid.IsOccupied(1, 1, BaseGridSystem.OccupiedLayer));
        Assert.False(grid.IsOccupied(1, 1, BaseGridSystem.RugLayer));
        Assert.False(grid.IsOccupied(2, 1, BaseGridSystem.OccupiedLayer));

        // 5 - 3 = 2, so the cell is still occupied; subtracting the other 2 reaches 0 and frees
        // it.
        grid.SubtractOccupied(1, 1, BaseGridSystem.OccupiedLayer, 3);
        Assert.True(grid.IsOccupied(1, 1, BaseGridSystem.OccupiedLayer));
        grid.SubtractOccupied(new Vector3(1.5f, 0f, 1.5f), Vector3.one, BaseGridSystem.OccupiedLayer, 2);
        Assert.False(grid.IsOccupied(1, 1, BaseGridSystem.OccupiedLayer));

        // Outside the grid and on a layer without a matrix, nothing may be placed.
        Assert.True(grid.IsOccupied(9, 9, BaseGridSystem.OccupiedLayer));
        Assert.True(grid.IsOccupied(0, 0, BaseGridSystem.PersonLayer));
    }

    [Fact]
    public void CharactersQueueForASquareAndTheNextIsCalledWhenTheFirstLeaves()
    {
        var grid = NewGrid();
        var first = new AI { Body = new GameObject("First") };
        var second = new AI { Body = new GameObject("Second") };
        var called = new List<string>();
        var square = new Vector3(2.5f, 0f, 0.5f);

        // The first request is granted at once and its callback runs; the second waits behind it.
        grid.RequestSquare(square, first, 0, () => called.Add("first"));
        grid.RequestSquare(square, second, 0, () => called.Add("second"));
        Assert.Equal(new[] { "first" }, called);
        Assert.False(grid.IsSquareEmpty(square));

        // Leaving hands the square to the waiting character, whose callback runs now.
        grid.LeaveSquare(first);
        Assert.Equal(new[] { "first", "second" }, called);
        Assert.False(grid.IsOccupyingSquare(first));
        Assert.True(grid.IsOccupyingSquare(second));

        // Leaving a square that a character no longer holds throws.
        Assert.Throws<EvdaFen.Simulation.CharacterAIException>(() => grid.LeaveSquare(first));
    }

    [Fact]
    public void ACharacterWaitingBehindAnotherLeavesOnlyItsOwnPlace()
    {
        var grid = NewGrid();
        var first = new AI { Body = new GameObject("First") };
        var second = new AI { Body = new GameObject("Second") };
        var called = new List<string>();
        var square = new Vector3(2.5f, 0f, 0.5f);

        grid.RequestSquare(square, first, 0, () => called.Add("first"));
        grid.RequestSquare(square, second, 0, () => called.Add("second"));
        // The waiter gives up only its queue place, and the holder's callback does not run again.
        // Once the holder leaves, no one is left to take the square.
        grid.LeaveSquare(second);
        Assert.Equal(new[] { "first" }, called);
        grid.LeaveSquare(first);
        Assert.True(grid.IsSquareEmpty(square));
    }
}
