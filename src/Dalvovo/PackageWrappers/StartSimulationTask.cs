/*
 * NodeCanvas action that finishes once the injected orchestrator has finished loading, so an FSM
 * state can wait on it.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Dalvovo.Orchestrator.Plugins;
using UnityEngine;
using VContainer;

namespace Dalvovo.PackageWrappers
{
    [Category("Dalvovo/Flow")]
    [Name("Start Simulation")]
    [Description("Set the monobehaviour's enabled state.")]
    public class StartSimulationTask : ActionTask
    {
        private IOrchestrator _orchestrator;
        
        /// <summary>
        /// Method injection sets _orchestrator, so the task must be injected before OnExecute runs,
        /// or IsReady would be read from a null reference.
        /// </summary>
        [Inject]
        private void Resolve(IOrchestrator globalOrchestrator)
        {
            _orchestrator = globalOrchestrator;            
        }        

        /// <summary>
        /// Ends the action at once if the orchestrator is already ready, otherwise when it raises
        /// OnLoadComplete.
        /// </summary>
        protected override void OnExecute()
        {
            Debug.Log("StartSimulationTask OnExecute");
            if (_orchestrator.IsReady)
            {
                OrchestratorOnLoadComplete();                
            }            
            else
            {
                // The subscription is removed in OnStop, so running the task again does not stack
                // handlers, and a stopped task ignores later completions.
                _orchestrator.OnLoadComplete += OrchestratorOnLoadComplete;
            }
        }

        private void OrchestratorOnLoadComplete()
        {
            Debug.Log("StartSimulationTask OrchestratorOnLoadComplete");
            EndAction();
        }        

        protected override void OnStop()
        {
            // This also runs after an immediate completion, and removing a handler that was never
            // added has no effect.
            _orchestrator.OnLoadComplete -= OrchestratorOnLoadComplete;
        }
    }
}
