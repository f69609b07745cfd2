/*
 * Installer that creates the serialized RewireInputSystem prefab as a singleton and exposes it
 * through its interfaces.
 */
using Dalvovo.Services.InputService;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo
{
    public class GlobalInputInstaller : InstallerComponent
    {
        [SerializeField] RewireInputSystem  inputService;
        [SerializeField] string             playerName;

        public override void Install(IContainerBuilder builder)
        {
            // WithParameter matches by name, so playerName reaches the component's
            // _inputPlayerName parameter, and renaming either side breaks the match.
            builder.RegisterComponentInNewPrefab(inputService, Lifetime.Singleton)
                .WithParameter("_inputPlayerName", playerName)
                .AsImplementedInterfaces();            
        }
    }
}
