/*
 * Public input model: a node with its transitions and an optional fallback target, and a
 * transition with an optional target.
 */
using System.Collections.Generic;

namespace Meltalia.Tray.Workflows.Model
{
    public class Node
    {
        public Node(string id, IEnumerable<Transtion> transitions, string defaultNextNodeId)
        {
            Id = id;
            Transitions = transitions;
            DefaultNextNodeId = defaultNextNodeId;
        }

        public string Id { get; }

        /// <summary>
        /// When null, the factory uses the next listed node, or the end node for the last one.
        /// </summary>
        public string DefaultNextNodeId { get; }

        public IEnumerable<Transtion> Transitions { get; }
    }

    public class Transtion
    {
        public Transtion(string id, string nextNodeId)
        {
            Id = id;
            NextNodeId = nextNodeId;
        }

        public string Id { get; }

        /// <summary>
        /// When null, the owning node's fallback target is used.
        /// </summary>
        public string NextNodeId { get; }
    }
}
