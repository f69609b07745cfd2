/*
 * Global-scope service with no setup work: GlobalInitialization marks it ready and raises
 * OnServiceReady synchronously to listeners already subscribed.
 */
using Dalvovo.Services.Vehicle;
using UnityEngine;

namespace Dalvovo.Services
{
    public class AssetsService : IAssetsService
    {
        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
    }
}
