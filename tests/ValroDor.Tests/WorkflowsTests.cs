using System.Linq;
using Meltalia.Tray.Workflows;
using Meltalia.Tray.Workflows.Model;
using Xunit;

namespace ValroDor.Tests
{
    public class WorkflowsTests
    {
        // q1: "a" jumps to q3, "b" has no target and no default, so the following question; q2: "c" falls back to
        // the question's default; q3 is the last question, so "end" follows it.
        private static readonly Workflow Workflow = new Workflow(new[]
        {
            new Node("q1", new[] { new Transtion("a", "q3"), new Transtion("b", null) }, null),
            new Node("q2", new[] { new Transtion("c", null) }, "q1"),
            new Node("q3", new[] { new Transtion("d", null) }, null),
        }, "end");

        [Theory]
        [InlineData("q1", "a", "q3")]
        [InlineData("q1", "b", "q2")]
        [InlineData("q2", "c", "q1")]
        [InlineData("q3", "d", "end")]
        public void NextQuestionFollowsTheAnswer(string question, string answer, string expected)
        {
            Assert.Equal(expected, Workflow.GetNext(question, answer));
        }

        [Fact]
        public void EachLoopingTransitionIsReportedOnce()
        {
            // Both branches of q1 rejoin at q3, whose "d" closes a loop on each path.
            var workflow = new Workflow(new[]
            {
                new Node("q1", new[] { new Transtion("a", "q2"), new Transtion("b", "q3") }, null),
                new Node("q2", new[] { new Transtion("c", "q3") }, null),
                new Node("q3", new[] { new Transtion("d", "q1") }, null),
            }, "end");

            Assert.Equal(new[] { "a", "b", "c", "d" }, workflow.GetLoopingTransitions().Select(t => t.Id).OrderBy(id => id));
        }
    }
}
