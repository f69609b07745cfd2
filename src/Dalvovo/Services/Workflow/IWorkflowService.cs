/*
 * A global service that holds the current workflow state and changes it through a generic setter
 * that also takes a typed argument; it declares eight events named after the eight WorkflowState
 * members.
 */
using System;

namespace Dalvovo.Services.Workflow
{
    public interface IWorkflowService : IGlobalService
    {
        WorkflowState CurrentState { get;}
        void SetWorkflowState<T>(WorkflowState workflowState, T type);
        
        event Action OnStart;
        event Action OnLogin;
        event Action OnMenu;
        event Action OnLoadSimulation;
        event Action OnSimulation;
        event Action OnExitSimulation;
        event Action OnResults;
        event Action OnEndSimulation;
    }
}
