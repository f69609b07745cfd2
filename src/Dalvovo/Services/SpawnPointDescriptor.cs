/*
 * Spawn points are snapped onto ground geometry by casting rays downward and then tilted to match
 * the surface they hit. SpawnPointData carries a requested position and Euler rotation. The
 * descriptor component holds the spawn type, the layer mask and the retry depth used for the
 * search.
 */
using UnityEngine;

namespace Dalvovo.Services
{
    public struct SpawnPointData
    {
        private Vector3 position;
        private Vector3 rotation;

        public Vector3 Position => position;
        public Vector3 Rotation => rotation;

        public SpawnPointData(Vector3 position, Vector3 rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }

    public class SpawnPointDescriptor : MonoBehaviour
    {
        [SerializeField]
        private LayerMask layers = 1;
        [SerializeField]
        [Range(1, 10)]
        [Tooltip("Recursive iterations for searching a valid position")]
        private int depth = 10;

        [SerializeField]
        private SpawnPointType type;

        private bool hasIntersected = false;

        public SpawnPointType Type => type;
        public int Depth => depth;
        public bool HasIntersected { get { return hasIntersected; } private set { hasIntersected = value; } }

        public void Initialize(Transform transform)
        {
            this.transform.position = transform.position;
            this.transform.rotation = transform.rotation;
        }

        public bool CalculateSpawnPosition()
        {
            // On a miss, Raycast fills the hit with the current position and up vector, so the
            // point keeps its place.
            HasIntersected = Raycast(out RaycastHit raycastHit, this.transform.position, Depth);

            if (!HasIntersected)
            {
                Debug.LogError("Spawn Point init error. " + ToString(), gameObject);
            }

            transform.position = raycastHit.point;

            // Keeps only the heading, then tilts it so the object's up axis matches the surface
            // normal while the yaw is preserved.
            Quaternion rotation = Quaternion.Euler(new Vector3(0, transform.eulerAngles.y, 0));
            Quaternion slopeRotation = Quaternion.FromToRotation(Vector3.up, raycastHit.normal);
            transform.rotation = slopeRotation * rotation;

            return HasIntersected;
        }

        /// <summary>
        /// Recursive search: it casts down up to 100 units and, on a miss, retries from 10 units
        /// higher with one less depth. With depth 10, origins run from y up to y + 90, and depth 0
        /// returns false.
        /// </summary>
        public bool Raycast(out RaycastHit raycastHit, Vector3 position, int depth)
        {
            if (depth == 0)
            {
                raycastHit = new RaycastHit();
                raycastHit.point = transform.position;
                raycastHit.normal = transform.up;
                return false;
            }
            if (Physics.Raycast(position, Vector3.down, out raycastHit, 100f, layers))
            {
                return true;
            }
            var newPoint = position + (10f * Vector3.up);
            var newDepth = depth - 1;
            return Raycast(out raycastHit, newPoint, newDepth);
        }

        public override string ToString()
        {
            string s = type.ToString().ToLowerInvariant();
            // Capitalizes only the first letter of the lowercased enum name, so PLAYER_PARKING
            // prints as "Player_parking".
            s = char.ToUpper(s[0]) + s.Substring(1);

            return $"{s} spawn point: Position = {transform.position}, Rotation = {transform.rotation}";
        }
    }
}
