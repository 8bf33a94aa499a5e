/*
 * Holds one A* search node for a grid of Square tiles: the tile, the node it was reached from, the
 * goal node and the cost accumulated so far. GetSuccessors and GetSuccessorsInHeight expand a node
 * into child nodes for reachable neighbouring squares, filtering by square and link traversability
 * for the given path type. Children get this node as Parent, so following Parent links walks back
 * to the start. TotalCost adds a distance heuristic to Cost, and CompareTo orders nodes by it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AStarNode : IComparable
{
    public Square Tile;
    public AStarNode Parent;
    public AStarNode Goal;        //needed for the heuristic value
    /// <summary>
    /// Cost accumulated from the start; each successor adds the neighbour square's traversalCost
    /// plus the link's TraversalCost.
    /// </summary>
    public int Cost;

    public AStarNode(Square tile, AStarNode parent, AStarNode goal, int cost)
    {
        Tile = tile;
        Parent = parent;
        Goal = goal;
        Cost = cost;
    }

    //gets nodes for neighbouring squares that are walkable
    public List<AStarNode> GetSuccessors(AStar.PathUsed _pathUsed)
    {
        List<AStarNode> successors = new List<AStarNode>();

        foreach(SquareLink link in Tile.neighbours)
        {
            Square neighbour = link.GetDestinationSquare(Tile);

            if (neighbour.Equals(this))     //stop at current tile
                continue;

            if(!neighbour.isTraversable)
                continue;

            // Sight paths skip squares that block sight, but unlike movement paths they may still
            // cross fenced links.
            if(neighbour.blockSight && _pathUsed == AStar.PathUsed.Sight)
                continue;

            //check link traversablility
            if(link.Traversability == SquareLink.TraversabilityOptions.None)
                continue;

            if(link.Traversability == SquareLink.TraversabilityOptions.Fenced && _pathUsed != AStar.PathUsed.Sight)
                continue;

            //path specific traversables
            if(link.Traversability == SquareLink.TraversabilityOptions.Player && _pathUsed == AStar.PathUsed.Enemies)
                continue;
            else if(link.Traversability == SquareLink.TraversabilityOptions.Enemies && _pathUsed == AStar.PathUsed.Player)
                continue;

            successors.Add(new AStarNode(neighbour, this, Goal, Cost + neighbour.traversalCost + link.TraversalCost));
        }

        return successors;

    }

    public List<AStarNode> GetSuccessorsInHeight(AStar.PathUsed _pathUsed, float height)
    {
        List<AStarNode> successors = new List<AStarNode>();

        foreach (SquareLink link in Tile.neighbours)
        {
            Square neighbour = link.GetDestinationSquare(Tile);

            if (neighbour.Equals(this))     //stop at current tile
                continue;

            if (!neighbour.isTraversable)
                continue;

            // Rejects neighbours whose world y position is above the height limit; fenced links
            // are excluded here for every path type.
            if(neighbour.transform.position.y > height)
                continue;

            //check link traversablility
            if (link.Traversability == SquareLink.TraversabilityOptions.None)
                continue;

            if (link.Traversability == SquareLink.TraversabilityOptions.Fenced)
                continue;

            //path specific traversables
            if (link.Traversability == SquareLink.TraversabilityOptions.Player && _pathUsed == AStar.PathUsed.Enemies)
                continue;
            else if (link.Traversability == SquareLink.TraversabilityOptions.Enemies && _pathUsed == AStar.PathUsed.Player)
                continue;

            successors.Add(new AStarNode(neighbour, this, Goal, Cost + neighbour.traversalCost + link.TraversalCost));
        }

        return successors;
    }

    public int TotalCost()
    {
        // Straight-line grid distance to the goal, rounded; e.g. from (0,0) to (3,4) it is
        // sqrt(9+16)=5.
        int heuristic = Mathf.RoundToInt(Mathf.Sqrt((float)Math.Pow(Goal.Tile.X - Tile.X, 2) + (float)Math.Pow(Goal.Tile.Z - Tile.Z, 2)));
        return heuristic + Cost;
    }

    //ascending order of cost
    public int CompareTo(object obj)
    {
        // Negative when this node is cheaper, so sorting puts the lowest total cost first.
        return TotalCost() - ((AStarNode)obj).TotalCost();
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        AStarNode other = obj as AStarNode;
        if ((object)other == null)
            return false;

        // Nodes match by tile alone, ignoring parent and cost, so a node reached by another route
        // still counts as equal.
        return Tile.Equals(other.Tile);
    }

    public bool Equals(AStarNode p)
    {
        if ((object)p == null)
            return false;

        return Tile.Equals(p.Tile);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
