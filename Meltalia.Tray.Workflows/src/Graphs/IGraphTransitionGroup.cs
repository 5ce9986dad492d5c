/*
 * Contract for several transition ids that share one source node and one target node.
 */
using System.Collections.Generic;

namespace Meltalia.Tray.Workflows.Graphs
{
    internal interface IGraphTransitionGroup
    {
        List<string> Ids { get; }

        string PreviousNodeId { get; }

        string NextNodeId { get; }
    }
}
