/*
 * A ScriptableObject asset listing packages of spawn point prefabs, with one prefab per
 * circulation direction. GetSpawnPointPrefab picks the prefab for the requested direction.
 */
using Dalvovo.Services.Vehicle;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Services
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "SpawnPointSetting", menuName = "ScriptableObjects/SpawnPoint Setting", order = 1)]
    public class SpawnPointSetting : ScriptableObject
    {
        [System.Serializable]
        public class SpawnPointPackageSetting
        {
            public string Name;
            public GameObject SpawnPointPrefabRight;
            public GameObject SpawnPointPrefabLeft;
            public bool circulationDirectionRight = true;
        }


        [SerializeField]
        private List<SpawnPointPackageSetting> _spawnPointSettings = new List<SpawnPointPackageSetting>();

        /// <summary>
        /// Only the first package is consulted, because both branches return on the first pass; an
        /// empty list gives null. The package's Name and its own circulationDirectionRight are not
        /// read here.
        /// </summary>
        public GameObject GetSpawnPointPrefab(bool circulationDirectionRight = true)
        {
            foreach (SpawnPointPackageSetting spawnPointSetting in _spawnPointSettings)
            {
                if (circulationDirectionRight)
                {
                    return spawnPointSetting.SpawnPointPrefabRight;
                }
                else
                {
                    return spawnPointSetting.SpawnPointPrefabLeft;
                }
            }

            return null;
        }
    }
}
