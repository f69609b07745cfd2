/*
 * A node action that reads the configured simulation type, stores it in a blackboard string and
 * sends an event with that value on the owning graph. It then ends in the same update.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Dalvovo;

public class SimulationTypeTask : ActionTask<GraphOwner>
{
    [RequiredField]
    public BBParameter<string> simulationEvent;

    ConfigurationManager _configurationManager;

    /// <summary>
    /// FSMDependencyInjector calls this; without it, OnUpdate has no ConfigurationManager.
    /// </summary>
    [VContainer.Inject]
    void Resolve(ConfigurationManager configurationManager)
    {
        _configurationManager = configurationManager;
    }

    protected override string info
    {
        get
        {
            return string.Format("Event [{0}] ({1})", simulationEvent, simulationEvent.value);
        }
    }

    protected override void OnUpdate()
    {
        simulationEvent.SetValue(_configurationManager.Info.SimulationInfoType);
        // The event is named after the blackboard parameter, not its value, and carries the value
        // as its payload.
        agent.SendEvent(simulationEvent.name, simulationEvent.value, this);
        EndAction();
    }

    protected override void OnStop()
    {
    }
}
