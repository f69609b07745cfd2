/*
 * ScriptableObject asset that holds a serialized array of NetworkAvatar entries. Its accessors
 * tolerate a missing or empty array, returning a count of 0 and null avatars.
 */
using UnityEngine;

namespace Unity.Gameplay.Configuration {
[CreateAssetMenu]
public sealed class AvatarRegistry : ScriptableObject
{
    [SerializeField]
    NetworkAvatar[] m_Avatars;

    public int Count
    {
        get
        {
            if (m_Avatars == null) { return 0; }
            if (m_Avatars.Length <= 0) { return 0; }
            return m_Avatars.Length;
        }
    }

    public NetworkAvatar GetRandomAvatar()
    {
        if (m_Avatars == null) { return null; }
        if (m_Avatars.Length <= 0) { return null; }
        // The int overload of Random.Range excludes its maximum, so with 3 avatars the result is
        // 0, 1 or 2.
        var avatarIndex = Random.Range(0, m_Avatars.Length);

        return m_Avatars[avatarIndex];
    }

    internal NetworkAvatar GetAvatar(int avatarIndex)
    {
        if (m_Avatars == null) { return null; }
        if (m_Avatars.Length <= 0) { return null; }
        // avatarIndex must lie in 0..Count-1, because only the null and empty cases are handled
        // here.
        return m_Avatars[avatarIndex];
    }
}
} // namespace Unity.Gameplay.Configuration
