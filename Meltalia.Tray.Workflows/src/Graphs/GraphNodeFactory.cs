/*
 * Builds graph nodes from model nodes, giving every transition without its own target a fallback
 * target, then appends an end node with no transitions.
 */
using System.Collections.Generic;
using System.Linq;
using Meltalia.Tray.Workflows.Model;

namespace Meltalia.Tray.Workflows.Graphs
{
    internal static class GraphNodeFactory
    {
        public static List<IGraphNode> CreateGraphNodes(IEnumerable<Node> nodes, string endNodeId)
        {
            var defaultNextNodeId = endNodeId;
            // Walks the nodes backwards so each node falls back to the node listed after it. For
            // example, with nodes A, B and end E, B falls back to E and A falls back to B, unless
            // a node sets DefaultNextNodeId.
            var result = nodes.Reverse().Select(n =>
            {
                var node = CreateGraphNode(n.Id, n.Transitions, n.DefaultNextNodeId ?? defaultNextNodeId);
                defaultNextNodeId = n.Id;
                return node;
            }).ToList();
            result.Reverse();
            result.Add(CreateGraphNode(endNodeId));
            return result;
        }

        private static IGraphNode CreateGraphNode(string id, IEnumerable<Transtion> transitions, string defaultNextNodeId)
        {
            var graphTransitions = transitions.Select(t => new GraphTransition(t.Id, id, t.NextNodeId ?? defaultNextNodeId)).Cast<IGraphTransition>();
            return new GraphNode(id, graphTransitions.ToList());
        }

        private static IGraphNode CreateGraphNode(string id)
        {
            return new GraphNode(id, new List<IGraphTransition>());
        }
    }
}
