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
        /// <summary>
        /// Set by VContainer injection; OnExecute reads it without a null check.
        /// </summary>
        private IOrchestrator _orchestrator;
        
        [Inject]
        private void Resolve(IOrchestrator globalOrchestrator)
        {
            _orchestrator = globalOrchestrator;            
        }        

        /// <summary>
        /// Ends the action only if the orchestrator is already ready. Otherwise EndAction is not
        /// called and the task keeps running.
        /// </summary>
        protected override void OnExecute()
        {
            Debug.Log("StartSimulationTask OnExecute");
            if (_orchestrator.IsReady)
            {
                OrchestratorOnLoadComplete();                
            }            
        }

        private void OrchestratorOnLoadComplete()
        {
            Debug.Log("StartSimulationTask OrchestratorOnLoadComplete");
            EndAction();
        }        

        protected override void OnStop() {}
    }
}
