/*
 * Scene service with no setup or teardown: InitializeInScene marks it ready and raises
 * OnServiceReady synchronously, so listeners must subscribe before calling it.
 */
using UnityEngine;

namespace Dalvovo.Services
{
    public class CameraService : ICameraService
    {
        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene() { }
    }
}
