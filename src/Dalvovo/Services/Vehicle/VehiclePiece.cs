/*
 * One spawnable piece of a vehicle part. Spawn asks the instantiate service to create the prefab;
 * when the instance arrives, it is stored in Go and reported through the callback. Go stays null
 * until that callback has run.
 */
using System;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    [Serializable]
    public class VehiclePiece
    {
        [SerializeField] private GameObject prefab;
        public VehicleComponent.PieceType pieceType;
        public VehicleComponent.PieceType parentPieceType;
        public GameObject Go { get; private set; }
        
        private IInstantiateService _instantiateService;
        private Action<VehiclePiece> _onPieceLoaded;

        public void Spawn(IInstantiateService instantiateService, Action<VehiclePiece> onPieceLoaded)
        {
            _instantiateService = instantiateService;
            _onPieceLoaded = onPieceLoaded;
            
            Load();
        }

        private void Load()
        {
            _instantiateService.Create(prefab, OnCreate);
        }

        private void OnCreate(GameObject go)
        {
            Go = go;
            _onPieceLoaded?.Invoke(this);
        }
    }
}
