/*
 * Scene service that creates a prefab and passes the spawned object to a callback.
 */
using System;
using UnityEngine;

namespace Dalvovo.Services {
  public interface IInstantiateService : ISceneService
  {
    void Create(GameObject prefab, Action<GameObject> onSpawn);
  }  
}
