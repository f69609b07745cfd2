/*
 * ScriptableObject asset for one vehicle part, holding an id and the PieceCollection that spawns
 * its pieces.
 */
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Services.Vehicle
{
    [CreateAssetMenu(fileName = "UserVehicleComponent", menuName = "ScriptableObjects/UserVehicleComponent", order = 1)]
    public class VehicleComponent : ScriptableObject
    {
        /// <summary>
        /// Piece slots; PieceCollection assembles the ROOT, PHYSIC and GRAPHIC ones.
        /// </summary>
        public enum PieceType { ROOT, PHYSIC, GRAPHIC, PHYSIC_GRAPHIC, JOINT_PIVOT, CAMERA_PIVOT }
        
        public VehicleComponents id;
        [SerializeField] private PieceCollection pieceCollection;
        
        public PieceCollection PieceCollection => pieceCollection;
    }
}
