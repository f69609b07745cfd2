/*
 * The application's workflow stages, listed from Start through the simulation stages to Results
 * and End.
 */
namespace Dalvovo.Services.Workflow
{
    public enum WorkflowState
    {
        Start,
        Login,
        Menu,
        LoadSimulation,
        Simulation,
        ExitSimulation,
        Results,
        End
    }
}
