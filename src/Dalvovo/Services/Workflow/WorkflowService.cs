/*
 * Tracks the application's workflow state and raises one event per state change. Listeners use
 * these events to react to moves between login, menu, simulation loading, simulation, exit,
 * results and end.
 */
using System;
using UnityEngine;

namespace Dalvovo.Services.Workflow
{
    public class WorkflowService : IWorkflowService
    {
        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public WorkflowState CurrentState { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        
        public event Action OnStart;
        public event Action OnLogin;
        public event Action OnMenu;
        public event Action OnLoadSimulation;
        public event Action OnSimulation;
        public event Action OnExitSimulation;
        public event Action OnResults;
        public event Action OnEndSimulation;

        public void GlobalInitialization()
        {
            // Starts in Menu without raising OnMenu; only SetWorkflowState raises the state
            // events.
            CurrentState = WorkflowState.Menu;
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void SetWorkflowState<T>(WorkflowState workflowState, T type)
        {
            // The type argument is used only in this log line.
            Debug.Log($"{ServiceName} type {type}");
            // The state is updated before the event fires, so handlers read the new CurrentState.
            // Setting the same state again raises its event again, and a state with no case below
            // only changes CurrentState.
            CurrentState = workflowState;
            switch (CurrentState)
            {
                case WorkflowState.Login:
                    OnLogin?.Invoke();
                    break;
                
                case WorkflowState.Menu:
                    OnMenu?.Invoke();
                    break;
                
                case WorkflowState.LoadSimulation:
                    OnLoadSimulation?.Invoke();
                    break;
                
                case WorkflowState.Simulation:
                    OnSimulation?.Invoke();
                    break;
                
                case WorkflowState.ExitSimulation:
                    OnExitSimulation?.Invoke();
                    break;
                
                case WorkflowState.Results:
                    OnResults?.Invoke();
                    break;
                
                case WorkflowState.End:
                    OnEndSimulation?.Invoke();
                    break;
            }
        }
    }
}
