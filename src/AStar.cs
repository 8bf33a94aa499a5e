using System.Collections.Generic;
using AStarPathfinding;

/// <summary>
/// Shortest routes between squares of a board, through the links each AStarNode allows for the
/// kind of path asked.
/// </summary>
public static class AStar
{
    public enum PathUsed
    {
        Player,
        Enemies,
        Sight
    }

    /// <summary>
    /// The path holds both ends, start first: a start equal to the goal gives just that square,
    /// and no route at all gives an empty list.
    /// </summary>
    public static List<Square> FindPath(Square _start, Square _goal, PathUsed _pathUsed)
    {
        List<Square> path = new List<Square>();

        if (_start == null || _goal == null)
        {
            return path;
        }

        if (_start == _goal)
        {
            path.Add(_start);
            return path;
        }

        AStarNode goalNode = new AStarNode(_goal, null, null, 0);

        SortedNodeList openList = new SortedNodeList();
        // Searched with Contains, which goes through AStarNode.Equals (same tile).
        List<AStarNode> closedList = new List<AStarNode>();

        openList.Push(new AStarNode(_start, null, goalNode, 0));

        while (openList.Count > 0)
        {
            AStarNode currentNode = openList.Pop();

            if (currentNode.Equals(goalNode))
            {
                // Walks back through the parents to the start.
                while (currentNode != null)
                {
                    path.Insert(0, currentNode.Tile);
                    currentNode = currentNode.Parent;
                }
                return path;
            }

            closedList.Add(currentNode);

            foreach (AStarNode successor in currentNode.GetSuccessors(_pathUsed))
            {
                if (closedList.Contains(successor))
                {
                    continue;
                }

                // A tile already waiting in the open list keeps its cheaper route.
                int index = openList.IndexOf(successor);
                if (index >= 0)
                {
                    if (openList[index].Cost <= successor.Cost)
                    {
                        continue;
                    }
                    openList.RemoveAt(index);
                }

                openList.Push(successor);
            }
        }

        return path;
    }
}
