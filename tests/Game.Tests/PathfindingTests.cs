/*
 * Builds a 3x3 board scene in code and checks AStar paths and Board sight on it. The constructor
 * registers a PathBoard builder with Host, loads the scene, and runs the host half a second before
 * keeping the board the builder filled. Path maps a found path to "x,z" strings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A 3x3 board: a wall between (0,0) and (1,0), a fence between (0,1) and (0,2), and (2,2) cut off
/// by walls on both its links.
/// </summary>
public class PathfindingTests : GameTest
{
    private readonly LevelBuilder level;

    public PathfindingTests()
    {
        LevelBuilder built = null;
        Host.Scenes["PathBoard"] = () =>
        {
            built = new LevelBuilder("PathBoard");
            built.Squares(3, 3);
            built.Wall(0, 0, 1, 0);
            built.Fence(0, 1, 0, 2);
            built.Wall(2, 1, 2, 2);
            built.Wall(1, 2, 2, 2);
            built.StartSquare(0, 0);
            built.Finish();
        };
        SceneManager.LoadScene("PathBoard");
        Host.Run(0.5f);
        level = built;
    }

    private List<string> Path(int _x1, int _z1, int _x2, int _z2, AStar.PathUsed _used)
    {
        return AStar.FindPath(level.Sq(_x1, _z1), level.Sq(_x2, _z2), _used).Select(s => s.X + "," + s.Z).ToList();
    }

    [Fact]
    public void Path_HoldsBothEndsAndGoesAroundAWall()
    {
        // The wall forces a detour through (0,1) and (1,1), and a path from a square to itself
        // holds just that square.
        Assert.Equal(new[] { "0,0", "0,1", "1,1", "1,0" }, Path(0, 0, 1, 0, AStar.PathUsed.Player));
        Assert.Equal(new[] { "1,1" }, Path(1, 1, 1, 1, AStar.PathUsed.Player));
    }

    [Fact]
    public void Path_ToAnUnreachableSquareIsEmpty()
    {
        Assert.Empty(Path(0, 0, 2, 2, AStar.PathUsed.Enemies));
    }

    [Fact]
    public void Fence_StopsAWalkingPathAndNotASightPath()
    {
        // A walking path goes round the fence, while a sight path goes straight across it.
        Assert.Equal(new[] { "0,1", "1,1", "1,2", "0,2" }, Path(0, 1, 0, 2, AStar.PathUsed.Player));
        Assert.Equal(new[] { "0,1", "0,2" }, Path(0, 1, 0, 2, AStar.PathUsed.Sight));
    }

    [Fact]
    public void Sight_DoesNotCrossTwoNeighboursWithNoLinkBetweenThem()
    {
        // The link is removed from both squares, so they stay grid neighbours with no link, and
        // sight from (1,0) to (1,2) must fail.
        SquareLink link = level.Sq(1, 0).GetLinkToSquare(level.Sq(1, 1));
        level.Sq(1, 0).neighbours.Remove(link);
        level.Sq(1, 1).neighbours.Remove(link);
        Assert.False(Object.FindObjectOfType<Board>().AreSquaresAlignedAndVisibles(level.Sq(1, 0), level.Sq(1, 2)));
    }
}
