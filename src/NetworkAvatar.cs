/*
 * ScriptableObject asset pairing an avatar's in-game and character-select graphics with its
 * portrait sprite.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu]
public sealed class NetworkAvatar : ScriptableObject
{
    public GameObject Graphics;
    public GameObject GraphicsCharacterSelect;
    public Sprite Portrait;
}
