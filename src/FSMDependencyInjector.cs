/*
 * Hands container dependencies to the action tasks of every FSMOwner on this GameObject.
 * VContainer first calls Resolve to supply the resolver. Start then walks the nodes of each graph
 * and injects the tasks of any node that holds one.
 */
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using UnityEngine;
using VContainer;

[RequireComponent(typeof(FSMOwner))]
public class FSMDependencyInjector : MonoBehaviour
{
    private IObjectResolver _resolver;

    [Inject]
    public void Resolve(IObjectResolver resolver)
    {
        _resolver = resolver;
    }
    private void Start()
    {
        foreach (FSMOwner fsm in GetComponents<FSMOwner>())
        {
            foreach (Node node in fsm.graph.allNodes)
            {
                if (node is ITaskAssignable taskAssignable)
                {
                    // An ActionList wraps several actions, so each action is injected rather than
                    // the list itself.
                    if (taskAssignable.task is ActionList actionList)
                    {
                        foreach (ActionTask actionTask in actionList.actions)
                            _resolver.Inject(actionTask);
                    }
                    else if (taskAssignable.task != null)
                    {
                        _resolver.Inject(taskAssignable.task);
                    }
                }
            }
        }
    }
}
