using UnityEngine;

namespace Dalvovo.Orchestrator.Plugins
{    
    /// <summary>
    /// Subclasses override Initialize and call Initialized when they are done. The orchestrator
    /// waits for OnPluginReady before starting the next plugin.
    /// </summary>
    public abstract class BaseOrchestratorPlugin : IOrchestratorPlugin
    {
        protected virtual string LogTag => GetType().ToString();

        public event OrchestratorPluginEvent OnPluginReady                  = null;
        public event OrchestratorPluginEvent OnPluginDisposed               = null;
        public event OrchestratorPluginErrorEvent OnPluginFailed            = null;

        public virtual void Initialize() { }

        /// <summary>
        /// After ready: Your plugin implementation must call Initialized();
        /// </summary>
        protected void Initialized()
        {
            OnPluginReady?.Invoke(this);
        }

        public abstract void Dispose();

        /// <summary>
        /// Subclasses call this from Dispose to notify OnPluginDisposed listeners.
        /// </summary>
        protected void Disposed()
        {
            OnPluginDisposed?.Invoke(this);
        }

        /// <summary>
        /// Reports the failure to OnPluginFailed listeners, in the scene orchestrator's error group.
        /// </summary>
        protected void Failed(int errorCode, string reason)
        {
            OnPluginFailed?.Invoke(ErrorCodes.GROUP_SCENE_ORCHESTRATOR, errorCode, reason);
        }
    }
}
