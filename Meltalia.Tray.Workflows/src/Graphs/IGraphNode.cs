/*
 * Contract for a graph node: its id and its outgoing transitions.
 */
using System.Collections.Generic;

namespace Meltalia.Tray.Workflows.Graphs
{
    internal interface IGraphNode
    {
        string Id { get; }

        List<IGraphTransition> Transitions { get; }
    }
}
