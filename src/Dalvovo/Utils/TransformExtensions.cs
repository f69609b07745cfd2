using UnityEngine;

namespace Dalvovo.Utils
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Puts the transform under parent with no local offset, rotation or scale.
        /// </summary>
        public static void SetParentAndResetTransform(this Transform transform, Transform parent)
        {
            transform.SetParent(parent, false);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
    }
}
