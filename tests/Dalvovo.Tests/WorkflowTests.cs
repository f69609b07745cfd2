/*
 * Checks that WorkflowService signals it is ready after GlobalInitialization and starts in Menu
 * without raising any state event. Each SetWorkflowState call then updates CurrentState and raises
 * the event for that state.
 */
using System.Collections.Generic;
using Dalvovo.Services.Workflow;
using Xunit;

namespace Dalvovo.Tests
{
    public class WorkflowTests
    {
        [Fact]
        public void Workflow_starts_in_menu_and_raises_the_event_of_each_state_set()
        {
            var workflow = new WorkflowService();
            var raised = new List<string>();
            workflow.OnLogin += () => raised.Add("Login");
            workflow.OnMenu += () => raised.Add("Menu");
            workflow.OnLoadSimulation += () => raised.Add("LoadSimulation");
            workflow.OnSimulation += () => raised.Add("Simulation");
            workflow.OnExitSimulation += () => raised.Add("ExitSimulation");
            workflow.OnResults += () => raised.Add("Results");
            workflow.OnEndSimulation += () => raised.Add("End");
            var ready = false;
            workflow.OnServiceReady += service => ready = true;

            workflow.GlobalInitialization();
            Assert.True(ready);
            Assert.Equal(WorkflowState.Menu, workflow.CurrentState);
            // The service starts in Menu without raising OnMenu, so Menu appears only once in the
            // list below.
            Assert.Empty(raised);

            foreach (var state in new[] { WorkflowState.Login, WorkflowState.Menu, WorkflowState.LoadSimulation, WorkflowState.Simulation,
                                          WorkflowState.ExitSimulation, WorkflowState.Results, WorkflowState.End, WorkflowState.Start })
            {
                // The second argument is only a label string passed along with each state change.
                workflow.SetWorkflowState(state, "test");
                Assert.Equal(state, workflow.CurrentState);
            }
            // Eight states are set but only seven names are expected, because no handler is
            // attached for Start.
            Assert.Equal(new[] { "Login", "Menu", "LoadSimulation", "Simulation", "ExitSimulation", "Results", "End" }, raised);
        }
    }
}
