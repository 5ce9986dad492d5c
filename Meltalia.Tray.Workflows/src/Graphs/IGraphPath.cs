/*
 * Contract for a path of transition groups that reports its end node, its loops and its one-step
 * extensions.
 */
using System.Collections.Generic;

namespace Meltalia.Tray.Workflows.Graphs
{
    internal interface IGraphPath
    {
        string LastNodeId { get; }

        IEnumerable<IGraphTransitionGroup> GetLoopingTransitions();

        IEnumerable<IGraphPath> Generate(IEnumerable<IGraphTransitionGroup> transitions);
    }
}
