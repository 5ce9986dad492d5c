/*
 * Bundles the transition ids that share one source node and one target node, so paths branch once
 * for each distinct edge rather than once for each transition.
 */
using System.Collections.Generic;

namespace Meltalia.Tray.Workflows.Graphs
{
    internal class GraphTransitionGroup : IGraphTransitionGroup
    {
        public GraphTransitionGroup(List<string> ids, string previousNodeId, string nextNodeId)
        {
            Ids = ids;
            PreviousNodeId = previousNodeId;
            NextNodeId = nextNodeId;
        }

        public List<string> Ids { get; }

        public string PreviousNodeId { get; }

        public string NextNodeId { get; }
    }
}
