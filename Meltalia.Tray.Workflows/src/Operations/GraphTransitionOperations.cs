/*
 * Converts between single transitions and groups of transitions that share a source and a target.
 */
using System.Collections.Generic;
using System.Linq;

namespace Meltalia.Tray.Workflows.Operations
{
    using Graphs;

    internal static class GraphTransitionOperations
    {
        public static IEnumerable<IGraphTransition> Split(this IGraphTransitionGroup graphTransitionGroup)
        {
            return graphTransitionGroup.Ids.Select(id => new GraphTransition(id, graphTransitionGroup.PreviousNodeId, graphTransitionGroup.NextNodeId)).Cast<IGraphTransition>();
        }

        public static IEnumerable<IGraphTransitionGroup> Groups(this IEnumerable<IGraphTransition> graphTransitions)
        {
            // Groups by the joined source and target ids and takes both ids from the first member;
            // each group lists its members' ids in input order.
            return graphTransitions.GroupBy(t => t.PreviousNodeId + t.NextNodeId).Select(g => new GraphTransitionGroup(g.Select(t => t.Id).ToList(), g.First().PreviousNodeId, g.First().NextNodeId)).Cast<IGraphTransitionGroup>();
        }
    }
}
