/*
 * Public entry point that builds the graph once in the constructor and answers next-node and
 * looping-transition queries against it.
 */
using System.Collections.Generic;
using System.Linq;
using Meltalia.Tray.Workflows.Model;

namespace Meltalia.Tray.Workflows
{
    using Graphs;
    using Operations;

    public class Workflow
    {
        private readonly List<IGraphNode> nodes;

        public Workflow(IEnumerable<Node> nodeDtos, string endNodeId)
        {
            nodes = GraphNodeFactory.CreateGraphNodes(nodeDtos, endNodeId);
        }

        public string GetNext(string currentNodeId, string transitionId)
        {
            // Throws InvalidOperationException when currentNodeId matches no node, and also when
            // the transition or its target is missing.
            return WorkflowOperations.GetNext(nodes, nodes.First(n => n.Id == currentNodeId), transitionId).Id;
        }

        public IEnumerable<LoopingTransition> GetLoopingTransitions()
        {
            // Turns each looping graph transition into a public LoopingTransition with its source
            // and target ids.
            return WorkflowOperations.GetLoopingTransitions(nodes).Select(t => new LoopingTransition(t.Id, t.PreviousNodeId, t.NextNodeId));
        }
    }
}
