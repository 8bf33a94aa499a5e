using System.Collections.Generic;

namespace AStarPathfinding
{
    /// <summary>
    /// Nodes kept in ascending order of estimated total cost, the open list of AStar. Nodes are
    /// matched through AStarNode.Equals (same tile), never through their hash.
    /// </summary>
    public class SortedNodeList
    {
        private List<AStarNode> nodes = new List<AStarNode>();

        public int Count
        {
            get { return nodes.Count; }
        }

        public AStarNode this[int _index]
        {
            get { return nodes[_index]; }
        }

        /// <summary>
        /// Inserts after every node of lower or equal cost, so equal costs keep their arrival
        /// order.
        /// </summary>
        public void Push(AStarNode _node)
        {
            int index = 0;
            while (index < nodes.Count && nodes[index].CompareTo(_node) <= 0)
            {
                index++;
            }
            nodes.Insert(index, _node);
        }

        /// <summary>
        /// Takes out the cheapest node; the list must not be empty.
        /// </summary>
        public AStarNode Pop()
        {
            AStarNode first = nodes[0];
            nodes.RemoveAt(0);
            return first;
        }

        public int IndexOf(AStarNode _node)
        {
            return nodes.IndexOf(_node);
        }

        public void RemoveAt(int _index)
        {
            nodes.RemoveAt(_index);
        }
    }
}
