/*
 * Contract for one transition from a source node to a target node.
 */
namespace Meltalia.Tray.Workflows.Graphs
{
    internal interface IGraphTransition
    {
        string Id { get; }

        string PreviousNodeId { get; }

        string NextNodeId { get; }
    }
}
