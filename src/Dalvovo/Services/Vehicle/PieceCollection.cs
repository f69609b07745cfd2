/*
 * Spawns the pieces of one vehicle part one after another and assembles them into a
 * ConfigurableVehicle. Each piece reports back through a callback, is recorded by its piece type,
 * and triggers the next spawn until the queue is empty. Assembly then places the ROOT at the spawn
 * point and parents PHYSIC under it. It parents GRAPHIC under the physics object and passes the
 * result to the caller.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Utils;
using UnityEngine;
using VContainer;

namespace Dalvovo.Services.Vehicle
{
    [Serializable]
    public class PieceCollection
    {
        public List<VehiclePiece> Pieces = new List<VehiclePiece>();

        private IInstantiateService _instantiateService;
        /// <summary>
        /// This lives on a shared ScriptableObject asset, so each SpawnAndSetup clears it first.
        /// </summary>
        private Dictionary<VehicleComponent.PieceType, VehiclePiece> _piecesLoaded = new Dictionary<VehicleComponent.PieceType, VehiclePiece>();
        private Transform _transformSpawnPoint;
        private Action<ConfigurableVehicle> _onConfigurableVehicleLoaded;
        private ConfigurableVehicle _configurableVehicle;
        private Queue<VehiclePiece> _pieces;

        internal void SpawnAndSetup(IInstantiateService instantiateService, Transform transformSpawnPoint, Action<ConfigurableVehicle> onConfigurableVehicleLoaded)
        {
            _instantiateService = instantiateService;
            _transformSpawnPoint = transformSpawnPoint;
            _onConfigurableVehicleLoaded = onConfigurableVehicleLoaded;
            _piecesLoaded.Clear();
            
            // The queue is a copy, so the serialized Pieces list keeps its contents; an empty list
            // makes the first Dequeue throw.
            _pieces = new Queue<VehiclePiece>(Pieces);
            NextVehiclePiece();
        }

        private void NextVehiclePiece()
        {
            _pieces.Dequeue().Spawn(_instantiateService, OnPieceLoaded);
        }

        private void OnPieceLoaded(VehiclePiece piece)
        {
            // Dictionary.Add throws on a second piece of the same type, so each type may appear
            // only once per collection.
            _piecesLoaded.Add(piece.pieceType, piece);
            
            // Pieces load strictly in list order; the next one is requested only after the
            // previous one has arrived.
            if (_pieces.Count > 0)
            {
                NextVehiclePiece();
                return;
            }

            PiecesLoadingCompleted();
        }

        private void PiecesLoadingCompleted()
        {
            if (_piecesLoaded.TryGetValue(VehicleComponent.PieceType.ROOT, out var root))
            {
                _configurableVehicle = root.Go.GetComponent<ConfigurableVehicle>();
                root.Go.transform.SetPositionAndRotation(_transformSpawnPoint.position, _transformSpawnPoint.rotation);
            }
            else
            {
                Debug.LogError("No hay root definido");
                // Without a ROOT the completion callback is never invoked, so the caller gets no
                // vehicle.
                return;
            }

            if (_piecesLoaded.TryGetValue(VehicleComponent.PieceType.PHYSIC, out var physic))
            {
                _configurableVehicle.Physics = physic.Go.GetComponent<VehiclePhysics>();
                physic.Go.transform.SetParentAndResetTransform(_configurableVehicle.transform);
            }

            if (_piecesLoaded.TryGetValue(VehicleComponent.PieceType.GRAPHIC, out var graphic))
            {
                _configurableVehicle.Graphics = graphic.Go.GetComponent<VehicleGraphics>();
                // Parenting under Physics.transform needs a PHYSIC piece in the same collection;
                // otherwise Physics is null here.
                graphic.Go.transform.SetParentAndResetTransform(_configurableVehicle.Physics.transform);
            }
            
            _onConfigurableVehicleLoaded?.Invoke(_configurableVehicle);
        }
    }
}
