/*
 * Empty Unity PropertyAttribute marker, so any change in the inspector depends on a matching
 * property drawer.
 */
using UnityEngine;

namespace Dalvovo.Utils
{
  public class ReadOnlyAttribute : PropertyAttribute
  {
  }
}
