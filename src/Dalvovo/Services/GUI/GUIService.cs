/*
 * Keeps one persistent GUI host that shows pop-ups and progress bars on request.
 * GlobalInitialization finds both managers on the same GameObject and initializes them. It then
 * hooks the static show events declared on IPopUpElement and IProgressBarElement to the two Show
 * methods, which pass the data on unchanged. The service reports ready only after these
 * subscriptions are in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Services.GUI
{
    public class GUIService : MonoBehaviour, IGUIService
    {
        private PopUpManager popUpManager;
        private ProgressBarManager progressBarManager;

        public string ServiceName { get => this.GetType().ToString(); }

        public bool IsServiceReady { get; private set; }

        // Invoked when a service is ready
        public event ServiceReady OnServiceReady;

        // Invoked when a service fails in some way and it cannot be completed
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            DontDestroyOnLoad(this.gameObject);
            popUpManager = GetComponent<PopUpManager>();
            popUpManager.Initialize();

            progressBarManager = GetComponent<ProgressBarManager>();
            progressBarManager.Initialize();
            // Both events are static, so from here on any pop-up or progress-bar element can
            // request display without holding a reference to this service.
            IProgressBarElement.onShowProgressBar += ShowProgressBar;
            IPopUpElement.onShowPopUp += ShowPopUp;

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void OnDestroy()
        {
            // Static events outlive this object, so the handlers must be removed or they would
            // keep calling into a destroyed instance.
            IProgressBarElement.onShowProgressBar -= ShowProgressBar;
            IPopUpElement.onShowPopUp -= ShowPopUp;
        }

        public void ShowPopUp(IPopUpData data)
        {
            popUpManager.ShowPopUp(data);
        }

        public void ShowProgressBar(Queue<string> chunks)
        {
            progressBarManager.ShowProgressBar(chunks);
        }
    }
}
