/*
 * Finds sessions on the local network through NetworkDiscovery broadcasts. A host answers each
 * broadcast with its host name, transport port and current workflow state. A client rebroadcasts
 * while discovery runs, stores each answer by sender address with the local receive time, and
 * drops servers that stop answering. SetConnectionDataAndStartClient then points the transport at
 * the chosen server and starts the Netcode client. Initialize must come first, since both sides
 * use the manager and workflow service it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using Dalvovo.Services.Workflow;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.Events;

namespace Dalvovo.Services.Network
{
    [RequireComponent(typeof(NetworkManager))]
    public class SimNetworkDiscovery : NetworkDiscovery<DiscoveryBroadcastData, DiscoveryResponseData>
    {
        private NetworkManager _networkManager;
        private IWorkflowService _workflowService;
        public float broadcastInterval = 3f;

        [Serializable] public class ServerFoundEvent : UnityEvent<IPEndPoint, DiscoveryResponseData> { }
        public class ServerRemovedEvent : UnityEvent<IPAddress> { }

        public ServerFoundEvent OnServerFound;
        public ServerRemovedEvent OnServerDeleted;

        private Dictionary<IPAddress, DiscoveryResponseData> discoveredServers = new Dictionary<IPAddress, DiscoveryResponseData>();

        public Dictionary<IPAddress, DiscoveryResponseData> DiscoveredServers => discoveredServers;

        internal void Initialize(NetworkService networkService,IWorkflowService workflowService)
        {
            _networkManager = networkService;
            _workflowService = workflowService;
            discoveredServers.Clear();
        }

        /// <summary>
        /// Hides the base StartClient so that starting discovery as a client also starts the
        /// refresh loop.
        /// </summary>
        public new void StartClient()
        {
            base.StartClient();
            StartCoroutine(RefreshDiscoveredServers());
        }

        /// <summary>
        /// Each cycle broadcasts, waits one second for answers, prunes, then waits half the
        /// broadcast interval, so with the default of 3 a cycle lasts 2.5 seconds; the loop ends
        /// once discovery stops running.
        /// </summary>
        IEnumerator RefreshDiscoveredServers()
        {
            while (IsRunning)
            {    
                ClientBroadcast(new DiscoveryBroadcastData());
                yield return new WaitForSeconds(1);
                CheckActiveSessions();
                yield return new WaitForSeconds(broadcastInterval/2);
            }
        }

        private void CheckActiveSessions()
        {
            // Keys are collected first because removing entries while enumerating the dictionary
            // would throw.
            var keysToDelete = new List<IPAddress>();
            foreach (var item in discoveredServers)
            {
                float timeNow = Time.time;
                // A server is stale when its last answer is older than one broadcast interval. For
                // example, with a last answer at 10.0, an interval of 3 and a current time of
                // 13.5, 13.0 < 13.5, so the server is removed.
                if (item.Value.LastTimeStamp + broadcastInterval < timeNow)
                {
                    keysToDelete.Add(item.Key);
                }
            }

            if (keysToDelete.Count > 0)
            {
                for (int i = 0; i < keysToDelete.Count; i++)
                {
                    OnServerDeleted?.Invoke(keysToDelete[i]);
                    DiscoveredServers.Remove(keysToDelete[i]);
                }
            }
        }

        public void StopServerClient()
        {
            StopDiscovery();
            this.discoveredServers.Clear();
        }

        public void SetConnectionDataAndStartClient(KeyValuePair<IPAddress, DiscoveryResponseData> discoveredServer)
        {
            var transport = (UnityTransport)_networkManager.NetworkConfig.NetworkTransport;
            transport.SetConnectionData(discoveredServer.Key.ToString(), discoveredServer.Value.Port);
            _networkManager.StartClient();
        }

        protected override bool ProcessBroadcast(IPEndPoint sender, DiscoveryBroadcastData broadCast, out DiscoveryResponseData response)
        {
            response = new DiscoveryResponseData()
            {
                ServerName = Dns.GetHostName(),
                Port = ((UnityTransport)_networkManager.NetworkConfig.NetworkTransport).ConnectionData.Port,
                WorkflowState = (ushort)_workflowService.CurrentState
            };
            return true;
        }

        protected override void ResponseReceived(IPEndPoint sender, DiscoveryResponseData response)
        {
           
            // The stamp uses this client's Time.time, the same clock CheckActiveSessions compares
            // against; a repeat answer from the same address replaces the earlier entry.
            response.LastTimeStamp = Time.time;
            discoveredServers[sender.Address] = response;
            OnServerFound.Invoke(sender, response);
        }
    }
}
