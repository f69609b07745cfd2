using UnityEngine;
using VContainer;

namespace Dalvovo
{
    /// <summary>
    /// A scene component that adds its registrations to the container of the lifetime scope on the
    /// same GameObject.
    /// </summary>
    public abstract class InstallerComponent : MonoBehaviour
    {
        public abstract void Install(IContainerBuilder builder);
    }
}
