// Replacement for the NodeCanvas state-machine library, written from the project's calls: an FSMOwner
// with a graph of nodes whose tasks run one node after another. Host-facing: FSM.allNodes, ActionState,
// GraphOwner.SentEvents and GetExposedParameterValue.
using System.Collections.Generic;
using NodeCanvas.StateMachines;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class Task
    {
        internal GraphOwner _owner;

        protected virtual string info => GetType().Name;

        public override string ToString() => info;
    }

    /// <summary>
    /// OnExecute runs once, then OnUpdate each frame until EndAction.
    /// </summary>
    public abstract class ActionTask : Task
    {
        public bool isRunning { get; private set; }
        public bool hasEnded { get; private set; }

        protected virtual void OnExecute() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnStop() { }

        protected void EndAction() => EndAction(true);

        protected void EndAction(bool success)
        {
            if (hasEnded) return;
            hasEnded = true;
            isRunning = false;
            OnStop();
        }

        internal virtual void Execute(GraphOwner owner)
        {
            _owner = owner;
            hasEnded = false;
            isRunning = true;
            OnExecute();
        }

        internal void Tick()
        {
            if (isRunning) OnUpdate();
        }
    }

    public abstract class ActionTask<T> : ActionTask where T : class
    {
        public T agent => _owner as T ?? _owner?.GetComponent<T>();
    }

    /// <summary>
    /// Runs its actions together and ends when all have ended.
    /// </summary>
    public class ActionList : ActionTask
    {
        public List<ActionTask> actions = new List<ActionTask>();

        internal override void Execute(GraphOwner owner)
        {
            base.Execute(owner);
            foreach (var action in actions) action.Execute(owner);
        }

        protected override void OnUpdate()
        {
            var ended = true;
            foreach (var action in actions)
            {
                action.Tick();
                ended &= action.hasEnded;
            }
            if (ended) EndAction();
        }
    }

    public interface ITaskAssignable
    {
        Task task { get; set; }
    }

    public abstract class Node
    {
        public string name;
    }

    public abstract class Graph
    {
        public List<Node> allNodes = new List<Node>();
    }

    public class BBParameter<T>
    {
        public string name;
        public T value;

        public BBParameter() { }
        public BBParameter(string name) => this.name = name;

        public void SetValue(T newValue) => value = newValue;

        public override string ToString() => name ?? (value == null ? "NULL" : value.ToString());
    }

    /// <summary>
    /// Starts in Start and runs the graph's nodes from Update, one after another.
    /// </summary>
    public abstract class GraphOwner : MonoBehaviour
    {
        private readonly Dictionary<string, object> _exposedParameters = new Dictionary<string, object>();
        private readonly List<KeyValuePair<string, object>> _sentEvents = new List<KeyValuePair<string, object>>();
        private int _nodeIndex = -1;
        private bool _started;

        public abstract Graph graph { get; set; }

        /// <summary>
        /// Host-facing: the events sent to this owner, in order, with their values.
        /// </summary>
        public IReadOnlyList<KeyValuePair<string, object>> SentEvents => _sentEvents;

        public bool isRunning => _started && graph != null && _nodeIndex < graph.allNodes.Count;

        public void SetExposedParameterValue<T>(string name, T value) => _exposedParameters[name] = value;

        public T GetExposedParameterValue<T>(string name) =>
            _exposedParameters.TryGetValue(name, out var value) ? (T)value : default;

        public void SendEvent(string eventName) => SendEvent<object>(eventName, null, null);

        /// <summary>
        /// Only logs the event and appends it to SentEvents; nothing reacts to it, unlike
        /// NodeCanvas, where the graph's conditions and transitions receive the event.
        /// </summary>
        public void SendEvent<T>(string eventName, T eventValue, object sender)
        {
            Debug.Log($"{name} event [{eventName}] ({eventValue})");
            _sentEvents.Add(new KeyValuePair<string, object>(eventName, eventValue));
        }

        protected virtual void Start() => _started = true;

        /// <summary>
        /// Runs the nodes one after another in allNodes list order, moving on when a node's task
        /// has ended, and stops after the last node; a NodeCanvas FSM instead moves between states
        /// along transitions from its start state.
        /// </summary>
        protected virtual void Update()
        {
            if (!_started || graph == null) return;
            if (_nodeIndex < 0) NextNode();
            while (_nodeIndex < graph.allNodes.Count)
            {
                var action = (graph.allNodes[_nodeIndex] as ITaskAssignable)?.task as ActionTask;
                if (action != null && !action.hasEnded)
                {
                    action.Tick();
                    if (!action.hasEnded) return;
                }
                NextNode();
            }
        }

        private void NextNode()
        {
            _nodeIndex++;
            if (_nodeIndex < graph.allNodes.Count && (graph.allNodes[_nodeIndex] as ITaskAssignable)?.task is ActionTask action)
                action.Execute(this);
        }
    }
}

namespace NodeCanvas.StateMachines
{
    using NodeCanvas.Framework;

    public class FSM : Graph { }

    /// <summary>
    /// A state that holds one task.
    /// </summary>
    public class ActionState : Node, ITaskAssignable
    {
        public Task task { get; set; }

        public ActionState() { }
        public ActionState(Task task) => this.task = task;
    }

    public class FSMOwner : GraphOwner
    {
        private FSM _graph = new FSM();

        public override Graph graph
        {
            get => _graph;
            set => _graph = (FSM)value;
        }
    }
}
