/*
 * A path is a list of transition groups walked from the start node; it reports its end node, finds
 * cycles in itself and extends itself by one step.
 */
using System.Collections.Generic;
using System.Linq;

namespace Meltalia.Tray.Workflows.Graphs
{
    internal class GraphPath : IGraphPath
    {
        private readonly List<IGraphTransitionGroup> path;

        public GraphPath(IEnumerable<IGraphTransitionGroup> transitions)
        {
            path = new List<IGraphTransitionGroup>(transitions);
        }

        public string LastNodeId => path.Count > 0 ? path.Last().NextNodeId : string.Empty;

        public IEnumerable<IGraphTransitionGroup> GetLoopingTransitions()
        {
            var loopingTransitions = new List<IGraphTransitionGroup>();
            if (path.Count == 0)
            {
                return loopingTransitions;
            }

            for (var i = 0; i < path.Count; i++)
            {
                // Searches backwards from i for the last group leaving the node that group i
                // enters; a hit means groups entry..i form a cycle. For example, in the path A→B,
                // B→C, C→B, at i=2 entry is 1, so B→C and C→B are looping.
                var entry = path.FindLastIndex(i, t => t.PreviousNodeId == path[i].NextNodeId);
                if (entry >= 0)
                {
                    loopingTransitions.AddRange(path.GetRange(entry, i - entry + 1));
                }
            }

            return loopingTransitions.Distinct();
        }

        public IEnumerable<IGraphPath> Generate(IEnumerable<IGraphTransitionGroup> transitions)
        {
            return transitions?.Select(t => new GraphPath(path.Concat(new[] { t })) as IGraphPath) ?? Enumerable.Empty<IGraphPath>();
        }
    }
}
