/*
 * A single transition between two graph nodes, made by the factory or by splitting a group.
 */
namespace Meltalia.Tray.Workflows.Graphs
{
    internal class GraphTransition : IGraphTransition
    {
        public GraphTransition(string id, string previousNodeId, string nextNodeId)
        {
            Id = id;
            PreviousNodeId = previousNodeId;
            NextNodeId = nextNodeId;
        }

        public string Id { get; }

        public string PreviousNodeId { get; }

        public string NextNodeId { get; }
    }
}
