/*
 * Finds a registered PersistentPlayer by owning client id with a linear scan. It returns the first
 * match, or false with a null player when no entry has that owner.
 */
using UnityEngine;

namespace Dalvovo.Services.Network
{
    [CreateAssetMenu]
    public class PersistentPlayerRuntimeCollection : RuntimeCollection<PersistentPlayer>
    {
        public bool TryGetPlayer(ulong clientID, out PersistentPlayer persistentPlayer)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (clientID == Items[i].OwnerClientId)
                {
                    persistentPlayer = Items[i];
                    return true;
                }
            }

            persistentPlayer = null;
            return false;
        }
    }
}
