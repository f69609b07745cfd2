/*
 * Holds the injected network service in a VContainer entry point whose Start, called by the
 * container once it is built, has an empty body.
 */
using Unity.Gameplay.Configuration;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Services.Network
{
    public class GamePresenter : IStartable
    {
        private readonly INetworkService _networkService;
        private readonly HelloScreen helloScreen;

        public GamePresenter(INetworkService networkService)
        {
            this._networkService = networkService;
        }

        void IStartable.Start()
        {
        }
    }
}
