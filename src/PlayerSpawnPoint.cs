/*
 * Gives out spawn transforms at random without repeats. Start copies the inspector array into a
 * working list, and each GetSpawnPoint call removes the entry it returns.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerSpawnPoint : MonoBehaviour
{
    [SerializeField, Tooltip("A collection of locations for spawning players")]
    private Transform[] spawnPoints;

    private List<Transform> _spawnPointsList;

    // Start is called before the first frame update
    private void Start()
    {
        if(_spawnPointsList == null || _spawnPointsList.Count==0) _spawnPointsList = new List<Transform>(spawnPoints);
    }

    public Transform GetSpawnPoint()
    {
        // The integer Random.Range excludes its maximum, so with 3 points left the index is 0, 1
        // or 2. After all points are taken the list is empty and indexing it throws.
        int spawnIndex = Random.Range(0, _spawnPointsList.Count);
        Transform spawnPoint = _spawnPointsList[spawnIndex];
        _spawnPointsList.RemoveAt(spawnIndex);
        return spawnPoint;
    }
}
