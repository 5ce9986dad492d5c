/*
 * Answers workflow queries over graph nodes: it follows one transition, and it finds the
 * transitions on cycles reachable from the first node by growing paths one step per round.
 */
using System.Collections.Generic;
using System.Linq;

namespace Meltalia.Tray.Workflows.Operations
{
    using Graphs;

    internal static class WorkflowOperations
    {
        public static IGraphNode GetNext(IEnumerable<IGraphNode> nodes, IGraphNode currentNode, string transitionId)
        {
            // First throws when the transition id or the target node is not found.
            var nextNodeId = currentNode.Transitions.First(t => t.Id == transitionId).NextNodeId;
            return nodes.First(n => n.Id == nextNodeId);
        }

        public static IEnumerable<IGraphTransition> GetLoopingTransitions(List<IGraphNode> nodes)
        {
            var pathCandidates = nodes.ToPathCandidates();
            var loopingTransitions = new List<IGraphTransitionGroup>();
            // Each round records the groups of paths that contain a loop and drops those paths,
            // then extends the rest by one step. Paths at the end node, or at an unknown node, get
            // no extensions, so the loop stops once every path has looped or ended.
            while (pathCandidates.Any())
            {
                pathCandidates = pathCandidates.Where(p =>
                {
                    var loops = p.GetLoopingTransitions().ToList();
                    loopingTransitions.AddRange(loops);
                    return loops.Count == 0;
                }).ToList();

                pathCandidates = pathCandidates.SelectMany(path =>
                {
                    var node = nodes.FirstOrDefault(n => n.Id == path.LastNodeId);
                    return path.Generate(node?.Transitions.Groups());
                }).ToList();
            }

            // Paths that reach the same node build their own group objects, so groups are told
            // apart by their source and target.
            return loopingTransitions.GroupBy(g => (g.PreviousNodeId, g.NextNodeId)).Select(g => g.First()).SelectMany(g => g.Split());
        }

        private static List<IGraphPath> ToPathCandidates(this IEnumerable<IGraphNode> nodes)
        {
            // Seeds one path for each distinct edge leaving the first node, so the node list must
            // not be empty; the factory always adds the end node.
            return nodes.First().Transitions.Groups().Select(t => new GraphPath(new[] { t }) as IGraphPath).ToList();
        }
    }
}
