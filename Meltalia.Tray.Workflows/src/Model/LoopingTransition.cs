/*
 * Public result naming a transition that lies on a cycle, together with the ids of its source and
 * target nodes.
 */
namespace Meltalia.Tray.Workflows.Model
{
    public class LoopingTransition
    {
        public LoopingTransition(string id, string sourceId, string destinationId)
        {
            Id = id;
            SourceId = sourceId;
            DestinationId = destinationId;
        }

        public string Id { get; }

        public string SourceId { get; }

        public string DestinationId { get; }
    }
}
