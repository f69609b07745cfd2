/*
 * Initializes global services one at a time, in the order given by initializationServiceOrder, and
 * reports progress and the outcome through its load events. Start sets a flag on the global FSM,
 * maps each listed interface type to the first registered service that implements it, and then
 * starts the service at _serviceIndex. Each service's ready callback moves the index forward and
 * starts the next service, so no two services run GlobalInitialization at the same time. When the
 * index reaches the list length, IsReady becomes true and OnLoadComplete fires. A missing mapping
 * or a service failure goes to the error handler and OnLoadFailed, and the index does not move
 * forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.StateMachines;
using Dalvovo.Services;
using Dalvovo.Services.Errors;
using UnityEngine;
using VContainer.Unity;

namespace Dalvovo
{
    public class GlobalOrchestrator : IStartable, IOrchestrator
    {

        private readonly FSMOwner                        _globalFsm;
        private readonly IReadOnlyList<IGlobalService>   _globalServices;
        private readonly IReadOnlyList<Type>             _initializationServiceOrder;
        private readonly IErrorHandler                   _errorHandler;

        private readonly string _logTag = typeof(GlobalOrchestrator).ToString();

        /// <summary>
        /// Position in _initializationServiceOrder of the service that is currently initializing;
        /// it goes back to 0 on completion.
        /// </summary>
        private int _serviceIndex = 
            0;

        public event LoadStart                   OnLoadStart;
        public event LoadProgress                OnLoadProgress;
        public event LoadComplete                OnLoadComplete;
        public event LoadFailed                  OnLoadFailed;


        public GlobalOrchestrator(FSMOwner globalFsm, 
                                  IReadOnlyList<IGlobalService> globalServices, 
                                  IReadOnlyList<Type> initializationServiceOrder, 
                                  IErrorHandler errorHandler)
        {
            _globalFsm                   = globalFsm;
            _globalServices              = globalServices;
            _initializationServiceOrder  = initializationServiceOrder;
            _errorHandler                = errorHandler;
        }


        #region Global Orchestrator
        public void Start()
        {
            OnLoadStart?.Invoke();
            Debug.Log(_logTag+ " Initialize"); 
            // Sets the FSM's exposed bool parameter by its name, Initialize, which must match the
            // parameter defined on the graph.
            _globalFsm.SetExposedParameterValue<bool>("Initialize", true);  
            // The map must be built before InitializeGlobalServices looks up the first entry.
            MapInterfacesToServices();
            InitializeGlobalServices();     
        }

        private void MapInterfacesToServices()
        {
            Debug.Log(_logTag+ " Mapping Interfaces with services"); 
            // A service fills every listed interface it implements. If two services implement the
            // same listed interface, the first one in _globalServices keeps that slot and the
            // other is ignored for it.
            for (var ii = 0; ii < _globalServices.Count; ii++)
            {
                var interfaces = _globalServices[ii].GetType().GetInterfaces();
                
                for(var jj = 0; jj < interfaces.Length; jj++)
                {
                    if(_initializationServiceOrder.Contains(interfaces[jj]) && !_servicesMap.ContainsKey(interfaces[jj]))
                    {
                        _servicesMap.Add(interfaces[jj], _globalServices[ii]);
                        Debug.Log($"{_logTag} {interfaces[jj]} -> {_globalServices[ii]}");
                    }
                }
            } 
        }

        private void InitializeGlobalServices()
        {
            Debug.Log(_logTag+ " Initializing Global Services");   
            // Index 0 is read without a check, so the order list must not be empty. With five
            // listed types, the first progress value is 1/5 = 0.2.
            OnLoadProgress?.Invoke("", 1.0f / _initializationServiceOrder.Count);
            if (_servicesMap.TryGetValue(_initializationServiceOrder[_serviceIndex], out var service))
            {
                // Handlers are attached before GlobalInitialization so that a service which
                // reports readiness synchronously is still observed.
                service.OnServiceReady                          += OnGlobalServiceReady;
                service.OnServiceFailed                         += OnGlobalServiceFailed;
                service.GlobalInitialization();
            }
            else
            {
                var reason = "Service [" + _initializationServiceOrder[_serviceIndex] + "] is not set in the map";
                _errorHandler.RaiseError(ErrorCodes.GROUP_GLOBAL_ORCHESTRATOR, ErrorCodes.CODE_GLOBAL_ORCHESTRATOR_SERVICE_MAP_NOTFOUND, reason);
                OnLoadFailed?.Invoke(ErrorCodes.GROUP_GLOBAL_ORCHESTRATOR, ErrorCodes.CODE_GLOBAL_ORCHESTRATOR_SERVICE_MAP_NOTFOUND, reason);
            }
        }

        private void OnGlobalServiceReady(IService service)
        {
            // Unsubscribing first means a later ready or failed event from this service no longer
            // reaches this class through this subscription.
            service.OnServiceReady                  -= OnGlobalServiceReady;
            service.OnServiceFailed                 -= OnGlobalServiceFailed;

            //------------------------------------------------
            // Safe call: Errors raised in ready callback prevent error catching redudancy by checking duplicated call
            if (_alreadyInitializedServices.Contains(service.GetType())) {  return; }
            _alreadyInitializedServices.Add(service.GetType());
            //------------------------------------------------
            
            _serviceIndex ++;
            Debug.Log($"{_logTag} {service.ServiceName} is ready {_serviceIndex}/{_initializationServiceOrder.Count}");   
            // The check comes after the increment. With five types, the fifth ready call raises
            // the index to 5 and ends the sequence.
            if (_serviceIndex >= _initializationServiceOrder.Count)
            {
                InitializeComplete();
                return;
            }

            if (_servicesMap.TryGetValue(_initializationServiceOrder[_serviceIndex], out var globalService))
            {                
                // Progress counts the service about to start: after the first of five is ready,
                // (1+1)/5 = 0.4. The name passed is that of the service that just finished.
                OnLoadProgress?.Invoke(service.ServiceName, (_serviceIndex+1.0f) / _initializationServiceOrder.Count);     
                globalService.OnServiceReady            += OnGlobalServiceReady;
                globalService.OnServiceFailed           += OnGlobalServiceFailed;                
                globalService.GlobalInitialization();                                                  
            }
            else
            {
                var reason = "Service [" + _initializationServiceOrder[_serviceIndex] + "] is not set in the map";
                _errorHandler.RaiseError(ErrorCodes.GROUP_GLOBAL_ORCHESTRATOR, ErrorCodes.CODE_GLOBAL_ORCHESTRATOR_SERVICE_MAP_NOTFOUND, reason);
                OnLoadFailed?.Invoke(ErrorCodes.GROUP_GLOBAL_ORCHESTRATOR, ErrorCodes.CODE_GLOBAL_ORCHESTRATOR_SERVICE_MAP_NOTFOUND, reason);
            }
        }

        /// <summary>
        /// This only reports the failure. The failing service stays subscribed and _serviceIndex is
        /// not advanced.
        /// </summary>
        private void OnGlobalServiceFailed(IService service, int groupError, int errorCode, string reason)
        {
            _errorHandler.RaiseError(groupError, errorCode, reason);
            OnLoadFailed?.Invoke(groupError, errorCode, reason);
        }

        private void InitializeComplete()
        {
            Debug.Log(_logTag+ " ---- Starting Simulation ---- ");                               
            // IsReady stays true afterwards, and StartSimulationTask reads it to end at once when
            // loading has already finished.
            IsReady      = true;  
            _serviceIndex   = 0;
            OnLoadComplete?.Invoke();        
        }
        #endregion

        #region Global Orchestrator Methods
        public bool IsReady { get; private set; }  
        #endregion


  

        /// <summary>
        /// Maps an interface type from the order list to the service that fills it. Start fills it
        /// once, before any lookup.
        /// </summary>
        private Dictionary<Type, IGlobalService> _servicesMap = new Dictionary<Type, IGlobalService>();
        /// <summary>
        /// Keyed by the service's concrete type rather than by interface, and read by the
        /// duplicate-call guard in OnGlobalServiceReady.
        /// </summary>
        private List<Type> _alreadyInitializedServices = new List<Type>();
        
        
       
    }
}
