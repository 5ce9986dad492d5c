/*
 * Graph node pairing an id with its outgoing transitions; the list is stored as given, not copied.
 */
using System.Collections.Generic;

namespace Meltalia.Tray.Workflows.Graphs
{
    internal class GraphNode : IGraphNode
    {
        public GraphNode(string id, List<IGraphTransition> transitions)
        {
            Id = id;
            Transitions = transitions;
        }

        public string Id { get; }

        public List<IGraphTransition> Transitions { get; }
    }
}
