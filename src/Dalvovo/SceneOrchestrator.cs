/*
 * Runs the scene's orchestrator plugins one after another, in the order of an injected type list,
 * with its dependencies supplied by method injection. Start maps each listed interface to the
 * first plugin that implements it. InitializeNextPlugin then starts the plugin at _pluginIndex and
 * moves the index forward at once. Each OnPluginReady either starts the next plugin or, once the
 * index equals the list length, sets IsReady and raises OnLoadComplete. A plugin that is not in
 * the map, or a failure the plugin reports, ends in OnLoadFailed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Orchestrator.Plugins;
using Dalvovo.Services;
using Dalvovo.Services.Errors;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo
{
    public class SceneOrchestrator : IStartable, IOrchestrator
    {
        private readonly Dictionary<Type, IOrchestratorPlugin> _pluginsMap = new();

        private IReadOnlyList<IOrchestratorPlugin>  _plugins;
        private IReadOnlyList<Type>                 _initializationPluginOrder;
        private IErrorHandler                       _errorHandler;

        /// <summary>
        /// Index of the next plugin to start. Because of the post-increment, while a plugin runs
        /// this equals that plugin's position plus one.
        /// </summary>
        private int _pluginIndex = 0;

        private string _logTag => GetType().ToString();

        /// <summary>
        /// VContainer injects these fields when it resolves the object, which is before it calls
        /// Start.
        /// </summary>
        [Inject]
        private void Resolve(IReadOnlyList<IOrchestratorPlugin> plugins, 
                             IReadOnlyList<Type>                initializationPluginOrder, 
                             IErrorHandler                      errorHandler)
        {
            _plugins                    = plugins;
            _initializationPluginOrder  = initializationPluginOrder;
            _errorHandler               = errorHandler;            
        }
        
        #region Scene Orchestrator
        public bool IsReady { get; private set; }            

        public event LoadStart      OnLoadStart;
        public event LoadProgress   OnLoadProgress;        
        public event LoadComplete   OnLoadComplete;
        public event LoadFailed     OnLoadFailed;

        public void Start()
        {
            OnLoadStart?.Invoke();

            PluginsToMap();            
            InitializeNextPlugin();                
        }
        #endregion

        #region Scene Orchestrator Methods
        private void PluginsToMap()
        {
            foreach (var plugin in _plugins)
            {
                foreach (var item in plugin.GetType().GetInterfaces().ToList())
                {
                    // The first plugin that implements a listed interface keeps that slot, and
                    // later plugins that implement it are ignored for it.
                    if(_initializationPluginOrder.Contains(item) && !_pluginsMap.ContainsKey(item))
                    {
                        Debug.Log($"{_logTag } Map [{item}] -> [{plugin}]");                        
                        _pluginsMap.Add(item, plugin);
                    }
                }
            }
        }

        private void InitializeNextPlugin()
        {
            // Progress describes the plugin about to start: with two plugins, 0.5 then 1.
            OnLoadProgress?.Invoke("", (_pluginIndex + 1.0f) / _initializationPluginOrder.Count);

            // The post-increment looks up the current entry and leaves the index on the next one,
            // which is why the error path reads _pluginIndex - 1.
            if(_pluginsMap.TryGetValue(_initializationPluginOrder[_pluginIndex++], out var plugin))
            {
                plugin.OnPluginReady                          += OnPluginReady;
                plugin.OnPluginFailed                         += OnPluginFailed;
                plugin.Initialize();
            }
            else
            {
                var reason = $"{_logTag } Plugin [{_initializationPluginOrder[_pluginIndex - 1]}] not found";       
                _errorHandler.RaiseError(ErrorCodes.GROUP_SCENE_ORCHESTRATOR, ErrorCodes.CODE_SCENE_ORCHESTRATOR_PLUGIN_NOT_INITIALIZED, reason);
                // A missing plugin goes through the same handler as a reported failure, so it is
                // logged and raised through OnLoadFailed, and no later plugin starts.
                OnPluginFailed(ErrorCodes.GROUP_SCENE_ORCHESTRATOR, ErrorCodes.CODE_SCENE_ORCHESTRATOR_PLUGIN_NOT_INITIALIZED, reason);
            }
        }

        private void OnPluginReady(IOrchestratorPlugin plugin)
        {
            plugin.OnPluginReady  -= OnPluginReady;
            plugin.OnPluginFailed -= OnPluginFailed;            
            Debug.Log($"{_logTag} {plugin.GetType()} is ready {_pluginIndex}/{_initializationPluginOrder.Count}");   
            // With two plugins, the index is 1 after the first is ready, so the second starts.
            // After the second it is 2, and loading completes.
            if(_pluginIndex < _initializationPluginOrder.Count) 
            {
                InitializeNextPlugin();
                return;
            }

            OnServicesInitialized();
        }

        private void OnServicesInitialized() 
        {
            Debug.Log($"{_logTag} ---- Scene loaded ---- ");
            IsReady = true;
            OnLoadComplete?.Invoke();
        }

       

        /// <summary>
        /// Logs the error and forwards it to OnLoadFailed. The failed plugin's handlers stay
        /// attached and the index is not moved back.
        /// </summary>
        private void OnPluginFailed(int groupCode, int errorCode, string reason)
        {
            Debug.LogError($"{_logTag} {GetType()} {reason}");
            OnLoadFailed?.Invoke(groupCode, errorCode, reason);
        }
        #endregion
    }
}
